using System;

namespace Spine {
	/// <summary>
	/// Platform specific class that knows how to load images and create spine.AtlasPage objects.
	/// </summary>
	public interface TextureLoader {
		void Load (AtlasPage page, String path);
		/// <summary>
		/// The texture is typed as System.Object, so implementations must cast it to their own
		/// type.
		/// </summary>
		void Unload (Object texture);
	}
}
