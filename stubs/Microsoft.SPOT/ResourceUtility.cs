// Stand-in for the board's framework: resources are looked up by the name of their id.
using System;
using System.Resources;

namespace Microsoft.SPOT
{
    public static class ResourceUtility
    {
        public static object GetObject(ResourceManager resourceManager, Enum id)
        {
            return resourceManager.GetObject(id.ToString());
        }
    }
}
