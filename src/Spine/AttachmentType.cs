/*
 * Declares Spine attachment kinds with default values, region 0 through skinnedmesh 3.
 */
namespace Spine {
	public enum AttachmentType {
		region, boundingbox, mesh, skinnedmesh
	}
}
