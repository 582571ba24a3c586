// Stand-in for UnityEngine.Video (Unity's video player): plain, keeps the values set on it and shows nothing.
namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
	}

	public class VideoPlayer : Behaviour
	{
		public VideoClip clip { get; set; }
		public string url { get; set; }
		public bool isLooping { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}
	}
}
