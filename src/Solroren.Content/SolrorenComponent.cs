/*
 * Registers no startup or shutdown work; both lifecycle hooks are empty.
 */
using Umbraco.Cms.Core.Composing;

namespace Solroren.Content
{
    [Weight(200)]
    public class SolrorenComponent : IComponent
    {
        public void Initialize()
        {
        }

        public void Terminate()
        {
        }
    }
}
