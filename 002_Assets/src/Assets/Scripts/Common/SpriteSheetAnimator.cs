/*
 * Animates a quad by rewriting its mesh UVs over a sheet split into rowCount rows and frameNumber
 * columns inside uvBounds. Pool events do the setup in order: Prefab builds the quad from
 * frameSize and framePivot, Awake clones it per instance, starts the frame timer and derives the
 * frame sizes, and Activated resets the frame. Play picks a row, and Update changes frame on each
 * timer tick.
 */
using UnityEngine;
using BriteVel;

namespace Common {
	public class SpriteSheetAnimator : PoolItemComponent {
		[SerializeField]
		private int rowCount;
		[HideInInspector]
		[SerializeField]
		private Mesh msh;
		private TimerSimple frameTimer;
		[HideInInspector]
		[SerializeField]
		private float uvFrameHeight;
		[HideInInspector]
		[SerializeField]
		private float uvFrameWidth;
		private int currentFrame;
		private int currentRow;
		[SerializeField]
		private int frameNumber = 2;
		[SerializeField]
		private float frameInterval = 0.25f;
		[SerializeField]
		private Vector2 frameSize = new Vector2(1f, 1f);
		[SerializeField]
		private Vector2 framePivot = new Vector2(0.5f, 0.5f);
		[SerializeField]
		private Vector4 uvBounds = new Vector4(0f, 0f, 1f, 1f);

		public void Play(int rowNumber) {
			// Asking for the current row does not restart it.
			if(currentRow == rowNumber)
				return;

			currentRow = rowNumber;
			SetFrame(currentRow * frameNumber);
		}

		void SetFrame(int frameIndex) {
			currentFrame = frameIndex;

			// This is the frame's place within its row as a fraction: frame 3 with frameNumber 2
			// gives 1.5, which becomes 0.5, so x lands halfway across uvBounds.
			float column = (float)currentFrame / (float)frameNumber;
			column -= (int)column;

			Vector2 origin = new Vector2();
			origin.x = uvBounds.x + column * (uvBounds.z - uvBounds.x);
			origin.y = uvBounds.y + uvFrameHeight * currentRow;

			// The UV order matches the vertex order from the Prefab case: bottom-left, top-left,
			// top-right, bottom-right.
			msh.uv = new Vector2[] {
				origin,
				new Vector2(0f, uvFrameHeight) + origin,
				new Vector2(uvFrameWidth, uvFrameHeight) + origin,
				new Vector2(uvFrameWidth, 0f) + origin
			};
		}

		void Update() {
			if(!frameTimer.Update())
				return;

			// Switches between the row's first frame and the one after it, so row 1 with
			// frameNumber 2 shows 2, 3, 2, 3.
			if(currentFrame % frameNumber == 0)
				SetFrame(currentFrame + 1);
			else
				SetFrame(currentRow * frameNumber);
		}

		void OnDestroy() {
			Object.Destroy(msh);
		}

		public override void IPoolEvent(PoolEvent poolEvent) {
			switch(poolEvent) {
			case PoolEvent.Prefab:
				msh = new Mesh();
				Vector3 offset = -new Vector3(frameSize.x * framePivot.x, frameSize.y * framePivot.y);
				msh.vertices = new Vector3[] {
					offset,
					new Vector3(0f, frameSize.y) + offset,
					new Vector3(frameSize.x, frameSize.y) + offset,
					new Vector3(frameSize.x, 0f) + offset
				};
				msh.triangles = new int[] {0, 1, 3, 1, 2, 3};
				break;
			case PoolEvent.Awake:
				// Each instance gets its own mesh, so writing UVs does not change other instances.
				msh = Object.Instantiate<Mesh>(msh);
				gameObject.GetComponent<MeshFilter>().mesh = msh;
				frameTimer = new TimerSimple(frameInterval, TimerSimple.DeltaTimeType.Normal);
				SetUVBounds(uvBounds);
				break;
			case PoolEvent.Activated:
				currentFrame = 0;
				break;
			}
		}

		public void SetUVBounds(Vector4 bounds) {
			uvBounds = bounds;
			// Bounds (0,0,1,1) with rowCount 4 give a frame height of 0.25.
			uvFrameHeight = (uvBounds.w - uvBounds.y) / rowCount;
			uvFrameWidth = (uvBounds.z - uvBounds.x) / frameNumber;
		}
	}
}
