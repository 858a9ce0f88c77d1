// Stand-in for the Spine runtime types that the project's Spine files name.
namespace Spine {
	/// <summary>A texture page of an atlas; a TextureLoader fills it.</summary>
	public class AtlasPage {
	}

	/// <summary>The posed skeleton that timelines apply to.</summary>
	public class Skeleton {
	}

	/// <summary>An event keyframe fired by a timeline.</summary>
	public class Event {
	}
}
