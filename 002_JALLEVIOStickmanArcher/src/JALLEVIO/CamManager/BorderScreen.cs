/*
 * Moves this object to the screen edge chosen by alignTo. When a border renderer is set, it also
 * stretches the border along that edge to the screen width (Top, Bottom) or height (Left, Right).
 * An alignTo outside those four leaves the scale at (1, 1, 0).
 */
using UnityEngine;

namespace JALLEVIO.CamManager
{
	public class BorderScreen : MonoBehaviour
	{
		[SerializeField] private ResolutionManager.Edges alignTo;

		[SerializeField] private Renderer rendererBorder;

		public void MoveEdge ()
		{
			transform.position = ResolutionManager.Instance.ScreenEdgeAsVector(alignTo);

			// Scale to fit screen

			if (rendererBorder != null)
			{
				float size = 0;

				// Unit scale first, so the measured bounds are not inflated by the stretch from a
				// previous MoveEdge call.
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
						scale = ResolutionManager.Instance.ScreenWidth / size;
						transform.localScale = new Vector3(scale, 1, 0);
						break;
					case ResolutionManager.Edges.Left:
					case ResolutionManager.Edges.Right:
						// Example: a screen height of 10 with a border 2 units tall gives a y
						// scale of 5.
						scale = ResolutionManager.Instance.ScreenHeight / size;
						transform.localScale = new Vector3(1, scale, 0);
						break;
				}
			}
		}
	}
}
