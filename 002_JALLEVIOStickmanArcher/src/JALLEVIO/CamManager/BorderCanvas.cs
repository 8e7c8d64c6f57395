/*
 * Moves this object to the canvas edge chosen by alignTo. When a border renderer is set, it also
 * stretches the border along that edge so it spans the full canvas width (Top, Bottom) or height
 * (Left, Right).
 */
using UnityEngine;

namespace JALLEVIO.CamManager
{
	public class BorderCanvas : MonoBehaviour
	{
		[SerializeField] private ResolutionManager.Edges alignTo;

		[SerializeField] private Renderer rendererBorder;

		public void MoveEdge ()
		{
			transform.position = ResolutionManager.Instance.CanvasEdgeAsVector(alignTo);

			if (rendererBorder != null)
			{
				float size = 0;

				// The scale is reset to 1 before measuring, so the bounds give the border's base
				// size and not the size left by an earlier call. Z is set to 0.
				transform.localScale = new Vector3(1, 1, 0);

				switch (alignTo)
				{
					case ResolutionManager.Edges.Top:
					case ResolutionManager.Edges.Bottom:
						size = rendererBorder.bounds.size.x;
						break;
					case ResolutionManager.Edges.Left:
					case ResolutionManager.Edges.Right:
						size = rendererBorder.bounds.size.y;
						break;
				}

				float scale = 1;

				switch (alignTo)
				{
					case ResolutionManager.Edges.Top:
					case ResolutionManager.Edges.Bottom:
						// Example: a canvas width of 20 with a border 4 units wide gives scale 5.
						scale = ResolutionManager.Instance.CanvasWidth / size;
						transform.localScale = new Vector3(scale, 1, 0);
						break;
					case ResolutionManager.Edges.Left:
					case ResolutionManager.Edges.Right:
						scale = ResolutionManager.Instance.CanvasHeight / size;
						transform.localScale = new Vector3(1, scale, 0);
						break;
				}
			}
		}
	}
}
