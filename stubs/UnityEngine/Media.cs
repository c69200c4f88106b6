/*
 * Stand-in for Unity's rendering and media pieces the game handles but never looks inside:
 * Texture/Texture2D (a size only), Font (a name), TextMesh (its text), Collider (its enabled
 * switch; there are no physics), and Handheld.PlayFullScreenMovie, which shows nothing headless:
 * it logs the movie's file name and returns at once.
 */
namespace UnityEngine
{
    /// <summary>An image; headless only its size is kept. As an asset: "$type":"Texture2D" with width and height.</summary>
    public class Texture : Object
    {
        public int width;
        public int height;

        protected Texture()
        {
        }
    }

    public class Texture2D : Texture
    {
        private Texture2D()
        {
        }

        public Texture2D(int p_width, int p_height)
        {
            width = p_width;
            height = p_height;
        }
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string p_name)
        {
            name = p_name;
        }
    }

    public class TextMesh : Component
    {
        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }

    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3
    }

    public enum FullScreenMovieScalingMode
    {
        None = 0,
        AspectFit = 1,
        AspectFill = 2,
        Fill = 3
    }

    public static class Handheld
    {
        public static void PlayFullScreenMovie(string p_path, Color p_bgColor, FullScreenMovieControlMode p_controlMode, FullScreenMovieScalingMode p_scalingMode)
        {
            Debug.Log("[Handheld] Full-screen movie (not shown headless): " + p_path);
        }
    }
}
