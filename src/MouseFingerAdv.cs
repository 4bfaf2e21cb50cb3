using UnityEngine;
using System.Collections.Generic;

/**
 * Built on MouseFinger, to create an easy alternative to the input user, handle multi touch.
 */
public class MouseFingerAdv{

	/// <summary>
	/// Finger id of the touch being followed; -1 means no finger is being followed.
	/// </summary>
	public	static	int					m_MasterFinger 		= -1;
	public	static	bool				m_EventRectForced	= false;
	/// <summary>
	/// Rects here are in flipped screen coordinates, with y growing downward.
	/// </summary>
	public	static	List<Rect>			m_LEventRect 		= new List<Rect>(); // Zone to capture event like touch event, if m_EventRectForced = true

	public	static	float				SlideValue 			= 0.0F;
	public	static	Vector2				SlideStart 			= Vector2.zero;
	public	static	Vector2				SlideEnd 			= Vector2.zero;
	public	static	int					m_SlideID			= -1;

	/********************************************************************************************/
	/** Store current touch pos in order to be able to get prevous touch pos*/
	private static void StoreTouchPos(Vector2 _pos, TouchPhase _tp){
		m_LTouchPosInfo.Add(new TouchPosInfo(_pos,_tp));
		// Only the most recent 100 positions are kept; the oldest is dropped first.
		if(m_LTouchPosInfo.Count > 100){
			m_LTouchPosInfo.RemoveAt(0);
		}
	}
	// static member for StoreTouchPos 
	public static int					m_NbTouchPos		= 200;
	public static List<TouchPosInfo>	m_LTouchPosInfo 	= new List<TouchPosInfo>();
	
	/*********************************************************************************************/
	public class TouchPosInfo{
		public Vector2				m_Pos;
		public TouchPhase			m_TouchPhase;
		
		public TouchPosInfo(Vector2 _pos, TouchPhase _tp){
			m_Pos = _pos;
			m_TouchPhase = _tp;
		}
	}
	/********************************************************************************************/
	/** send back the pos of the master touch*/
	public static Vector2 InputPos(){
		if(MouseFinger.m_IsMultiTouch){
			// With no followed finger, or when that finger is gone, the result is (-1, -1).
			if(m_MasterFinger != -1){
				foreach(Touch curTouch in Input.touches){
					if(curTouch.fingerId == m_MasterFinger){
						StoreTouchPos(curTouch.position, curTouch.phase);
						return curTouch.position;
					}
				}
			}
		}
		else{
			// In mouse mode the position is recorded every call with phase Moved, whether or not a
			// button is held.
			StoreTouchPos((Vector2)Input.mousePosition, TouchPhase.Moved);
			return (Vector2)Input.mousePosition;
		}
		return new Vector2(-1,-1);
	}
	/********************************************************************************************/
	/** send back true, if it's the first frame of a touch beyond the command buttons*/
	public static bool InputButtonDown(){
		if(MouseFinger.m_IsMultiTouch){
			// A new followed finger is picked only while none is set; it is kept until another
			// part of the code sets the id back to -1.
			if(m_MasterFinger == -1){
				foreach(Touch curTouch in Input.touches){
					if(m_MasterFinger == -1 && curTouch.phase == TouchPhase.Began){
						if(m_EventRectForced){
							Vector2	pointi = curTouch.position;
							pointi.y	= Screen.height - pointi.y;

							foreach(Rect curRect in m_LEventRect){
								if(curRect.Contains(pointi)){
									m_MasterFinger = curTouch.fingerId;
									return true;
								}
							}
							// Only the first touch that began this frame is checked against the
							// event rects; if it misses them all, the call returns false.
							return false;
						}
						m_MasterFinger = curTouch.fingerId;
						return true;
					}
				}
			}
		}
		else if(Input.GetButtonDown("Fire1")){
			return true;
		}
		return false;
	}

	/********************************************************************************************/
	/** send back true, if it's the first frame of a touch beyond the Rect given in Argument 
	 * with the screen bottom left to the 0,0
	 * */
	public static bool InputButtonDown(Rect _rect){
		if(MouseFinger.m_IsMultiTouch){
			if(m_MasterFinger == -1){
				foreach(Touch curTouch in Input.touches){
					// The followed finger becomes the first new touch inside the rect; new touches
					// outside it are skipped.
					if(m_MasterFinger == -1 && curTouch.phase == TouchPhase.Began){
						Vector2	pointi = curTouch.position;
						pointi.y	= Screen.height - pointi.y;
						if(_rect.Contains(pointi)){
							m_MasterFinger = curTouch.fingerId;
							return true;
						}
					}
				}
			}
		}
		else if(Input.GetButtonDown("Fire1")){
			Vector2	pointi = Input.mousePosition;
			pointi.y	= Screen.height - pointi.y;
			if(_rect.Contains(pointi)){
				return true;
			}
		}
		return false;
	}

	/********************************************************************************************/
	/** send back true, if the touch master have ended*/
	public static bool InputButtonUp(){
		if(MouseFinger.m_IsMultiTouch){
			if(m_MasterFinger != -1){
				bool	findIt = false;
				foreach(Touch curTouch in Input.touches){
					if(curTouch.fingerId == m_MasterFinger){
						findIt = true;
						if(curTouch.phase == TouchPhase.Canceled || curTouch.phase == TouchPhase.Ended){
							return true;
						}
					}
				}
				// When the followed finger has gone from the touch list, this counts as a release.
				if(!findIt){
					return true;
				}
			}
			else{
				// With no followed finger, multi-touch mode reports released on every call.
				return true;
			}
		}
		else if(Input.GetButtonUp("Fire1")){
			return true;
		}
		return false;
	}
	

	/********************************************************************************************/
	/** send back true, if the touch master have ended in _rect*/
	public static bool InputButtonUp(Rect _rect){
		if(MouseFinger.m_IsMultiTouch){
			if(m_MasterFinger != -1){
				foreach(Touch curTouch in Input.touches){
					if(curTouch.fingerId == m_MasterFinger){
						if(curTouch.phase == TouchPhase.Canceled || curTouch.phase == TouchPhase.Ended){
							Vector2	pointi = curTouch.position;
							pointi.y	= Screen.height - pointi.y;
							// A release outside the rect reports false and leaves the followed
							// finger id as it was.
							if(_rect.Contains(pointi)){
								return true;
							}
						}
					}
				}
			}
		}
		else if(Input.GetButtonUp("Fire1")){
			Vector2	pointi = Input.mousePosition;
			pointi.y	= Screen.height - pointi.y;
			
			if(_rect.Contains(pointi)){
				return true;
			}
		}
		return false;
		
	}
	/********************************************************************************************/
	/** idea for future release*/
	public static bool CheckStillTouching(int _touchID){
		foreach(Touch curTouch in Input.touches){
			if(curTouch.fingerId == _touchID){
				// Ended touches still count as touching during the frame they end.
				if(curTouch.phase != TouchPhase.Canceled){
					return true;
				}
			}
		}
		return false;
	}
	
	/** Set a Lis<Rect>, it doen't test the screen anymore, only the given area*/
	public static void SetLEventRect(List<Rect> _Lrect){
		// The list is created at load time, so this check always passes; the old rects are
		// replaced, not added to.
		if(m_LEventRect != null){
			m_LEventRect.Clear();
		}
		m_LEventRect.AddRange(_Lrect);
		
		for(int i=0;i<m_LEventRect.Count;i++){
			Rect curRect = m_LEventRect[i];
			// Each rect is grown by 20 and then adapted to the screen, in that order.
			curRect = GeometryUtil.ExpandRect(curRect, 20);
			curRect = GUIUtil.AdaptToScreenR(curRect, false);
			m_LEventRect[i] = curRect;
		}
	}
	
	/********************************************************************************************/
	/** send back true, if it's not the first frame of the master touch
	 * */
	public static bool InputButton(){
		if(MouseFinger.m_IsMultiTouch){
			if(m_MasterFinger != -1){
				foreach(Touch curTouch in Input.touches){
					if(curTouch.fingerId == m_MasterFinger){
						// A touch that began this frame is not counted; this tests held touches
						// only.
						if(curTouch.phase == TouchPhase.Moved || curTouch.phase == TouchPhase.Stationary){
							return true;
						}
					}
				}
			}
			else{
				return false;
			}
		}
		else if(Input.GetButton("Fire1")){
			return true;
		}
		return false;
	}
	
	/********************************************************************************************/
	/** send back true, if it's not the first frame of a touch beyond the Rect given in Argument 
	 * with the screen bottom left to the 0,0*/
	public static bool InputButton(Rect _rect){
		if(MouseFinger.m_IsMultiTouch){
			if(m_MasterFinger != -1){
				foreach(Touch curTouch in Input.touches){
					if(curTouch.fingerId == m_MasterFinger){
						if(curTouch.phase == TouchPhase.Moved || curTouch.phase == TouchPhase.Stationary){
							Vector2	pointi = curTouch.position;
							pointi.y	= Screen.height - pointi.y;
							if(_rect.Contains(pointi)){
								return true;
							}
						}
					}
				}
			}
			else{
				return false;
			}
		}
		else if(Input.GetButton("Fire1")){
			Vector2	pointi = Input.mousePosition;
			pointi.y	= Screen.height - pointi.y;
			if(_rect.Contains(pointi)){
				return true;
			}
		}
		return false;
	}
	
	
	/********************************************************************************************/
	/** Send back the position of the last touched pos on the screen, send back in % of the screen 
	 * size
	 * */
	public static Vector2 GetTouchPosRatio(){
		if(MouseFinger.m_IsMultiTouch){
			foreach(Touch curTouch in Input.touches){
				if(curTouch.phase == TouchPhase.Moved || curTouch.phase == TouchPhase.Stationary){
					Vector2	pTouch = curTouch.position;
					pTouch.y = Screen.height - pTouch.y;
					// Both coordinates become 0 to 1 fractions of the screen, with y flipped
					// first. On an 800 by 600 screen, (400, 150) becomes (0.5, 0.75).
					pTouch.x = pTouch.x / Screen.width;
					pTouch.y = pTouch.y / Screen.height;
					return pTouch;
				}
			}
		}
		else if(Input.GetButton("Fire1")){
			Vector2	pointi = Input.mousePosition;
			pointi.y = Screen.height - pointi.y;
			pointi.x = pointi.x / Screen.width;
			pointi.y = pointi.y / Screen.height;
			return pointi;
			
		}
		// With no active touch or held button, the screen centre is returned.
		return new Vector2(0.5f,0.5f);
	}
	
	
	/********************************************************************************************/
	/** Use in SlideValue 
	 * */
	public static float UpdateToucheSlide(){
		if(m_SlideID == -1){
			// When several touches begin in one frame, the last one in the list becomes the slide
			// finger.
			foreach(Touch curTouch in Input.touches){
				if(curTouch.phase == TouchPhase.Began){
					m_SlideID = curTouch.fingerId;
				}
			}
		}
		else{
			bool	isAlive = false;
			foreach(Touch curTouch in Input.touches){
				if(curTouch.fingerId == m_SlideID){
					isAlive = true;
					if(curTouch.phase == TouchPhase.Canceled || curTouch.phase == TouchPhase.Ended){
						m_SlideID = -1;
					}
				}
			}
			// A slide finger no longer in the touch list is dropped.
			if(!isAlive){
				m_SlideID = -1;
			}
		}
		// Only the tracked finger changes; the return value is always 0.
		return 0.0F;
	}
	
	/********************************************************************************************/
	/** Use to have the Y Slide */
	public static float getSlideValue(){
		if(m_SlideID != -1){
			foreach(Touch curTouch in Input.touches){
				if(curTouch.fingerId == m_SlideID){
					// The frame's vertical movement is kept, so the last delta is returned again
					// once the slide finger is gone.
					SlideValue = curTouch.deltaPosition.y;
				}
			}
		}
		// The sign is flipped to match screen coordinates with y growing downward.
		return -SlideValue;
	}
	
	/********************************************************************************************/
	private static void GUIDrawDebug(){
	}
}
