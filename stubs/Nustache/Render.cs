// Stand-in for Nustache.Core (not served): renders mustache templates through Stubble.Core.
using Stubble.Core;
using Stubble.Core.Builders;

namespace Nustache.Core
{
    public static class Render
    {
        private static readonly StubbleVisitorRenderer Renderer = new StubbleBuilder().Build();

        public static string StringToString(string template, object data)
        {
            return Renderer.Render(template, data);
        }
    }
}
