/*
 * Drives an orthographic map camera that draws into a screen rectangle framed by two scene
 * markers. Awake caches the managers, switches the camera off and derives the map bounds from the
 * level's boundary box. In dungeon levels, LateUpdate pans on one-finger drags and zooms on
 * pinches while the camera is enabled, and keeps the camera over the player while it is disabled.
 * OnShowEvent and OnHideEvent toggle the object and the camera, and showing also places the player
 * and objective symbols. desiredPosition and deltaWorld carry the pan from one frame to the next.
 */
using UnityEngine;

[System.Serializable]
public class MapCameraController : MonoBehaviour
{
	public MapSymbols mapSymbols;
	public MapAttributes mapAttributes;
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	
	/// <summary>
	/// Set only when a single touch begins inside the map viewport, and cleared once no finger is
	/// down, so drags that start elsewhere never pan the map.
	/// </summary>
	private bool fingerWasInsideWindow = false;
	private Vector2 inputLastKnownPosition = Vector2.zero;
	private Vector3 worldLastKnownPosition = Vector3.zero;
	private Vector3 currentWorldPosition = Vector3.zero;
	/// <summary>
	/// World-space pan from the latest drag. MoveCamera eases it toward zero each frame so panning
	/// glides to a stop, and its sign decides which boundary clamps are skipped.
	/// </summary>
	private Vector3 deltaWorld = Vector3.zero;
	private Vector3 desiredPosition = Vector3.zero;
	/// <summary>
	/// Camera height captured in Awake; MoveCamera forces the target back to it, so panning moves
	/// only in x and z.
	/// </summary>
	private float originalHeight;
	
	private float desiredOrthographicSize;
	private float oldOrthographicSize;
	private float orthographicSizeDelta;
	private float zoomSpeed;
	public float minOrthographicSize = 10f;
	public float maxOrthographicSize = 50f;
	
	private float invScreenWidth, invScreenHeight;
	
	private InputManager inputManager;
	private LevelManager levelManager;
	
	private Transform mTransform;
	private Camera mCamera;
	[System.NonSerialized]
	private static Vector3 verticalOffset = Vector3.zero;
	private Vector3 objectivePosition;
	
	public virtual void Awake()
	{
		inputManager = InputManager.GetInstance();
		levelManager = LevelManager.GetInstance();
		
		mTransform = transform;
		mCamera = camera;
		if(sourceCamera == null)	sourceCamera = GameUtils.mainCamera;

		camera.enabled = false; // We need to disable it so it renders on demand

		originalHeight = mTransform.position.y;

		// Each bound is the centre plus or minus half the size: a centre x of 100 and a size x of
		// 40 give left 80 and right 120. The box's y axis becomes the map's z range.
		mapAttributes.leftBoundary = levelManager.boundaryBoxCenter.x  - levelManager.boundaryBoxSize.x *0.5f ;
		mapAttributes.rightBoundary = levelManager.boundaryBoxCenter.x + levelManager.boundaryBoxSize.x *0.5f;
		mapAttributes.bottomBoundary = levelManager.boundaryBoxCenter.y - levelManager.boundaryBoxSize.y *0.5f;
		mapAttributes.topBoundary = levelManager.boundaryBoxCenter.y + levelManager.boundaryBoxSize.y *0.5f;
		
		// Multiplying pixels by these gives viewport fractions: x 480 on a 960-wide screen gives
		// 0.5.
		invScreenWidth = 1 / (float)Screen.width;
		invScreenHeight = 1 / (float)Screen.height;
		
		AdjustCameraRect();

		// Where the level puts the objective symbol; each show offsets it from here.
		objectivePosition = mapSymbols.objectiveSymbolPrefab.transform.position;
	}
	
	public virtual void LateUpdate()
	{
		if (levelManager.levelType == ELevelType.eDUNGEON)
		{
			// camera.enabled is the shown state. While shown, the user steers the view; while
			// hidden, it tracks the player, so the map opens centred on them.
			if (camera.enabled)
			{
				MoveCamera();
			}
			else
			{
				FollowPlayer();
			}
		}
		// Runs every frame for every level type, so the viewport keeps following the markers as
		// sourceCamera moves.
		AdjustCameraRect();
	}
	
	
	
	public virtual void MoveCamera()
	{
		if (Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				if (FingerIsInsideMapWindow())
				{
					fingerWasInsideWindow = true;
				}
			}
		}
		
		// If we weren't touching inside the window we invalidate the delta
		if (!inputManager.IsFingerDown())
		{
			fingerWasInsideWindow = false;
		}
		
		// Compute the touch input
		if (Input.touchCount == 2)
		{
			UpdateZoom();
		}
		else if (fingerWasInsideWindow)
		{
			UpdateIOSInput();
		}
		
		// With no delta the last target is kept, so the camera keeps settling toward it.
		if (deltaWorld != Vector3.zero)
		{
			desiredPosition = mTransform.position + new Vector3(deltaWorld.x, 0, deltaWorld.z);
		}

		desiredPosition.y = originalHeight;
		
		// Limit the position inside the boundaries
		
		float width = mCamera.orthographicSize;
		// Used as half-extents: orthographicSize along x, and orthographicSize divided by aspect
		// along z.
		float height = mCamera.orthographicSize/mCamera.aspect;

		// An edge that lies outside its boundary snaps back onto it, unless this frame's delta
		// already moves inward. With left 80, width 10 and x 85, x becomes 90.
		if (!(desiredPosition.x - width >= mapAttributes.leftBoundary) &&
		    !(deltaWorld.x > 0))
		{
			desiredPosition.x = mapAttributes.leftBoundary + width;
		}

		if (!(desiredPosition.x + width <= mapAttributes.rightBoundary) &&
		    !(deltaWorld.x < 0))
		{
			desiredPosition.x = mapAttributes.rightBoundary - width;
		}
		
		if (!(desiredPosition.z - height >= mapAttributes.bottomBoundary) &&
		    !(deltaWorld.z > 0))
		{
			desiredPosition.z = mapAttributes.bottomBoundary + height;
		}

		if (!(desiredPosition.z + height <= mapAttributes.topBoundary) &&
		    !(deltaWorld.z < 0))
		{
			desiredPosition.z = mapAttributes.topBoundary - height;
		}
		
		
		// Lerp to the desired positions
		mTransform.position 	= Vector3.Lerp(mTransform.position, desiredPosition, 45 * levelManager.timeDelta);
		deltaWorld 				= Vector3.Lerp(deltaWorld, Vector3.zero, 5 * levelManager.timeDelta);
	}
	
	public virtual void UpdateZoom()
	{
		// The pinch speed is subtracted, so a positive speed shrinks the size: size 20 with speed
		// 5 targets 15 before the clamp.
		zoomSpeed = inputManager.GetPinchSpeed();
		
		desiredOrthographicSize = mCamera.orthographicSize - zoomSpeed;
		desiredOrthographicSize = Mathf.Clamp(desiredOrthographicSize, minOrthographicSize, maxOrthographicSize);
		
		oldOrthographicSize = mCamera.orthographicSize;
		mCamera.orthographicSize = Mathf.Lerp(mCamera.orthographicSize, desiredOrthographicSize, 30 * levelManager.timeDelta);
	}
	
	/// <summary>
	/// A drag variant that compares the last known input position with the current one while a
	/// finger is down, without advancing the last known position.
	/// </summary>
	public virtual void UpdateEditorInput()
	{
		if (inputManager.IsFingerDown())
		{
			worldLastKnownPosition = mCamera.ScreenToWorldPoint (inputLastKnownPosition);
			currentWorldPosition = mCamera.ScreenToWorldPoint (inputManager.GetCurrentPosition());
			
			// Last minus current, so the camera moves opposite to the finger and the map content
			// follows it; only x and z are used.
			deltaWorld = worldLastKnownPosition - currentWorldPosition;
			
			desiredPosition = mTransform.position + new Vector3(deltaWorld.x, 0, deltaWorld.z);
		}
	}
	
	public virtual void UpdateIOSInput()
	{
		if (Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);
			switch(touch.phase)
			{
			case TouchPhase.Began:
			{
				// Seeds the reference point, so the first Moved measures from where this touch
				// started.
				inputLastKnownPosition = touch.position;
				break;
			}
			case TouchPhase.Moved:
			{
				
				worldLastKnownPosition = mCamera.ScreenToWorldPoint (inputLastKnownPosition);
				currentWorldPosition = mCamera.ScreenToWorldPoint (inputManager.GetCurrentPosition());
				
				deltaWorld = worldLastKnownPosition - currentWorldPosition;
				
				desiredPosition = mTransform.position + new Vector3(deltaWorld.x, 0, deltaWorld.z);
				
				// Advancing the reference on each Moved makes deltaWorld the movement since the
				// previous frame, not since the touch began.
				inputLastKnownPosition = touch.position;
				break;
			}
			case TouchPhase.Stationary:
			{
				// Can't do much...
				break;
			}
			case TouchPhase.Ended:
			{
				// Can't do much...
				break;
			}
			case TouchPhase.Canceled:
			{
				break;
			}
			}
		}
	}

	/// <summary>
	/// Projects both markers through sourceCamera and converts them to viewport fractions. x comes
	/// from the top-left marker and y from the bottom-right one, because viewport y grows upward.
	/// Nothing happens if either marker is missing.
	/// </summary>
	public virtual void AdjustCameraRect()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 screenTL = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 screenBR = sourceCamera.WorldToScreenPoint(bottomRight.position);
	
			// A top-left of (100,500) and a bottom-right of (300,200) on a 1000x800 screen give
			// the rect (0.1, 0.25, 0.2, 0.375).
			Rect newRect = new Rect(
				screenTL.x * invScreenWidth,
				screenBR.y * invScreenHeight,
				(screenBR.x - screenTL.x) * invScreenWidth,
				(screenTL.y - screenBR.y) * invScreenHeight);
	
			if (newRect != mCamera.rect)
			{
				mCamera.rect = newRect;
			}
		}
	}
	
	public virtual void FollowPlayer()
	{
		// Syncing desiredPosition means the next MoveCamera starts from the player and not from an
		// old target; the camera height is kept.
		desiredPosition.x = GameUtils.playerTransform.position.x;
		desiredPosition.z = GameUtils.playerTransform.position.z;
		mTransform.position = new Vector3(desiredPosition.x, mTransform.position.y, mTransform.position.z);
		mTransform.position = new Vector3(mTransform.position.x, mTransform.position.y, desiredPosition.z);
	}
	
	/// <summary>
	/// False whenever no finger is down. Otherwise the current input position, scaled to viewport
	/// fractions, is tested against the camera rect.
	/// </summary>
	public virtual bool FingerIsInsideMapWindow()
	{
		bool isInside = inputManager.IsFingerDown();
		if(isInside) {
			Rect r = mCamera.rect;
			isInside = r.Contains(
				new Vector3(
					inputManager.GetCurrentPosition().x * invScreenWidth,
					inputManager.GetCurrentPosition().y * invScreenHeight,
					0
				)
			);
		}
		return isInside;
	}
	
	public virtual void OnShowEvent()
	{
		gameObject.SetActive(true);
		// The camera is enabled before anything else, so LateUpdate switches to MoveCamera. A
		// camera at y 60 gives an offset of 50 upward.
		camera.enabled = true;
		FollowPlayer();
		verticalOffset = (mTransform.position.y - 10.0f) * Vector3.up;

				mapSymbols.playerSymbolPrefab.transform.position =  GameUtils.playerTransform.position + verticalOffset;
			// The offset is added to the objective's position as the level placed it, so every show
			// puts it at the same height.
			mapSymbols.objectiveSymbolPrefab.transform.position = objectivePosition + verticalOffset;
	}

	public virtual void OnHideEvent()
	{
		gameObject.SetActive(false);
		// Disabling the camera also makes LateUpdate fall back to following the player.
		camera.enabled = false;
	}
}
