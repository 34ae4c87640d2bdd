namespace UnityEngine
{
	public partial class WebCamTexture
	{
		public WebCamTexture(int width, int height, int requestedFPS) : this(width, height) { }
	}
}
