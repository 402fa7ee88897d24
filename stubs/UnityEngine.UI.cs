// Stand-in for Unity's UI package: the widgets the scripts hold, with the one value they set.
namespace UnityEngine.UI {
	public class Scrollbar : Component {
		public float value;
	}

	public class Image : Component {
	}

	public class RawImage : Component {
	}
}
