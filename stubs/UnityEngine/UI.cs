// Stand-in for the engine: the UI and social-platform namespaces that src imports.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}
