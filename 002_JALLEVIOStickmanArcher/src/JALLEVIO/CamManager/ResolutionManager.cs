using UnityEngine;

namespace JALLEVIO.CamManager
{
	/// <summary>
	/// World positions of the screen's corners, seen by the main camera, and of the canvas: the
	/// referenceResolution's shape fitted to the screen's height and centred on the camera.
	/// RefreshResolution computes them again and moves every border of the scene to its edge.
	/// </summary>
	public class ResolutionManager : MonoBehaviour
	{
		public enum Edges
		{
			Top,
			Bottom,
			Left,
			Right
		}

		[SerializeField] private Vector2 referenceResolution = new Vector2(1920, 1080);

		private static ResolutionManager instance;

		public static ResolutionManager Instance => instance;

		public Vector3 ScreenTopLeft { get; private set; }
		public Vector3 ScreenTopRight { get; private set; }
		public Vector3 ScreenBottomLeft { get; private set; }
		public Vector3 ScreenBottomRight { get; private set; }
		public float ScreenWidth { get; private set; }
		public float ScreenHeight { get; private set; }

		public Vector3 CanvasTopLeft { get; private set; }
		public Vector3 CanvasTopRight { get; private set; }
		public Vector3 CanvasBottomRight { get; private set; }
		public float CanvasWidth { get; private set; }
		public float CanvasHeight { get; private set; }

		private void Awake ()
		{
			instance = this;
			RefreshResolution();
		}

		public void RefreshResolution ()
		{
			Camera cam = Camera.main;
			Vector3 min = cam.ViewportToWorldPoint(Vector3.zero);
			Vector3 max = cam.ViewportToWorldPoint(Vector3.one);
			ScreenBottomLeft = new Vector3(min.x, min.y, 0);
			ScreenTopRight = new Vector3(max.x, max.y, 0);
			ScreenTopLeft = new Vector3(min.x, max.y, 0);
			ScreenBottomRight = new Vector3(max.x, min.y, 0);
			ScreenWidth = ScreenTopRight.x - ScreenBottomLeft.x;
			ScreenHeight = ScreenTopRight.y - ScreenBottomLeft.y;

			// For example, a 4:3 screen keeps the 16:9 canvas at full height, wider than the screen.
			CanvasHeight = ScreenHeight;
			CanvasWidth = CanvasHeight * referenceResolution.x / referenceResolution.y;
			Vector3 center = (ScreenBottomLeft + ScreenTopRight) / 2;
			CanvasTopLeft = center + new Vector3(-CanvasWidth / 2, CanvasHeight / 2, 0);
			CanvasTopRight = center + new Vector3(CanvasWidth / 2, CanvasHeight / 2, 0);
			CanvasBottomRight = center + new Vector3(CanvasWidth / 2, -CanvasHeight / 2, 0);

			foreach (var border in FindObjectsOfType<BorderCanvas>())
			{
				border.MoveEdge();
			}
			foreach (var border in FindObjectsOfType<BorderScreen>())
			{
				border.MoveEdge();
			}
		}

		/// <summary>
		/// The middle of that edge of the canvas.
		/// </summary>
		public Vector3 CanvasEdgeAsVector (Edges edge)
		{
			return EdgeMiddle(edge, CanvasTopLeft, CanvasBottomRight);
		}

		public Vector3 ScreenEdgeAsVector (Edges edge)
		{
			return EdgeMiddle(edge, ScreenTopLeft, ScreenBottomRight);
		}

		private static Vector3 EdgeMiddle (Edges edge, Vector3 topLeft, Vector3 bottomRight)
		{
			Vector3 center = (topLeft + bottomRight) / 2;
			switch (edge)
			{
				case Edges.Top: return new Vector3(center.x, topLeft.y, 0);
				case Edges.Bottom: return new Vector3(center.x, bottomRight.y, 0);
				case Edges.Left: return new Vector3(topLeft.x, center.y, 0);
				default: return new Vector3(bottomRight.x, center.y, 0);
			}
		}
	}
}
