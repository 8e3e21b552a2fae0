// Stand-in for the Unity engine: renderers, text, audio and textures that keep their state and draw or play nothing.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        /// <summary>
        /// The first get makes a new white Material, where Unity gives a copy of the shared one.
        /// </summary>
        public Material material { get { return shared ?? (shared = new Material()); } set { shared = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Texture2D : Object { }

    public class RenderTexture : Object { }
}
