/*
 * Runs a serial command console that switches one output pin. The receive handler runs on the
 * port's event thread. It keeps only letters, digits, spaces and CRs, appends them to a
 * partial-line buffer, and moves each complete CR-terminated line into a queue, all under a shared
 * lock. Main polls that queue, handles "led on", "led off" and "led toggle" with an OK reply and
 * anything else with ERR. On "exit" it sends an end banner and closes the port.
 */
using System;
using System.Collections;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;

namespace UARTTest {
    public static class Program {
        private const string SPLASH = "-- UART Test --\r";
        private const string END = "-- END --\r";
        private const string ERR = "*ERR\r";
        private const string OK = "*OK\r";

        public static void Main() {
            Debug.Print("UART Test starting...");

            _uart.Open();

            // The handler runs on a thread other than Main's, so every access to _inBuffer and
            // _commandQueue goes through _syncLock.
            _uart.DataReceived += new SerialDataReceivedEventHandler(_uart_DataReceived);

            writeToUart(SPLASH);

            bool exit = false;
            // The loop spins without sleeping while no command is queued.
            while (!exit) {
                string cmd = getLastCommandLocked();
                if (cmd != null) {
                    switch (cmd) {
                        case "led on":
                            _ledPort.Write(true);
                            writeToUart(OK);
                            break;
                        case "led off":
                            _ledPort.Write(false);
                            writeToUart(OK);
                            break;
                        case "led toggle":
                            // Toggle reads the pin's current level back and writes its inverse.
                            _ledPort.Write(!_ledPort.Read());
                            writeToUart(OK);
                            break;
                        case "exit":
                            exit = true;
                            break;
                        // Unknown text gets ERR, and so does an empty line from a lone CR.
                        default:
                            writeToUart(ERR);
                            break;
                    }
                }
            }

            writeToUart(END);

            _uart.Close();
            _uart.Dispose();

            Debug.Print("...UART Test ended.");

            while (true) Thread.Sleep(1000);
        }

        private static void writeToUart(string txt) {
            _uart.Write(Encoding.UTF8.GetBytes(txt), 0, txt.Length);
        }

        private static string getLastCommandLocked() {
            lock (_syncLock) {
                // Null means the queue is empty, which Main tells apart from an empty command
                // string.
                if (_commandQueue.Count == 0) return null;
                return _commandQueue.Dequeue() as string;
            }
        }

        private static void _uart_DataReceived(object sender, SerialDataReceivedEventArgs e) {
            // Events other than Chars return without reading the port.
            if (e.EventType != SerialData.Chars) return;

            int bytesToRead = _uart.BytesToRead;
            byte[] buffer = new byte[bytesToRead];
            _uart.Read(buffer, 0, bytesToRead);

            byte[] filteredBuffer = new byte[buffer.Length];
            int size = 0;
            foreach (byte b in buffer) {
                // Every byte except ASCII letters, digits, space and CR is dropped before
                // decoding, LF too, so a "\r\n" sender's commands arrive as they were typed.
                if (((b >= '0') && (b <= '9')) || ((b >= 'A') && (b <= 'Z')) || ((b >= 'a') && (b <= 'z')) || b == '\r' || b == ' ') {
                    filteredBuffer[size++] = b;
                }
            }

            lock (_syncLock) {
                _inBuffer += new string(Encoding.UTF8.GetChars(filteredBuffer, 0, size));
                parseCommands();
            }
        }

        private static void parseCommands() {
            string[] rxq = _inBuffer.Split('\r');
            // With no CR yet, Split yields one element and the partial line stays buffered. For
            // example "led on\rled" splits to ["led on","led"]: "led on" is queued and "led" waits
            // for its CR.
            if (rxq.Length == 1) return;

            for (int ctr = 0; ctr < rxq.Length - 1; ctr++) {
                _commandQueue.Enqueue(rxq[ctr]);
            }

            _inBuffer = rxq[rxq.Length - 1];
        }

        /// <summary>
        /// Static initializers run before Main, so the port exists but stays closed until Main
        /// opens it.
        /// </summary>
        private static SerialPort _uart = new SerialPort("COM1", 9600);
        private static string _inBuffer = string.Empty;
        private static Queue _commandQueue = new Queue();
        private static object _syncLock = new object();
        private static OutputPort _ledPort = new OutputPort(Cpu.Pin.GPIO_Pin2, false);
    }
}
