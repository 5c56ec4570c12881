/*
 * Fits this camera's viewport to a 2:3 width-to-height area once at Start. Wider screens get bars
 * on the sides and taller screens get bars top and bottom. When m_bSubCam is set, the camera's
 * existing rect is placed inside that area. A screen of exactly 1.5 height per width matches
 * neither branch and keeps the current rect.
 */
using UnityEngine;

public class SetCameraRate : MonoBehaviour {
	
	public bool m_bSubCam;
	
	void SetScreenRate()
	{	
		float gapValue;
		float screenValue;
		
		float screenW = (float)Screen.width;
		float screenH = (float)Screen.height;
		
		Rect viewRect = new Rect(0, 0, 0, 0);
		Rect subRect = new Rect(0, 0, 0, 0);
		float fGap = 0;
		
		// Example: 1200x1600 gives 1.33, below 1.5. screenValue is 1066.7 and the gap is 600 -
		// 533.3 - 0.5 = 66.2 pixels. That makes x about 0.055 and width about 0.89.
		if(screenH / screenW < 1.5f) // W Over
		{
			screenValue = Screen.height / 1.5f;
			gapValue = ((Screen.width) / 2.0f - screenValue / 2) - 0.5f;
			float value = gapValue / Screen.width;
			viewRect = new Rect(value, 0, 1 - value * 2, 1);
			
			if(m_bSubCam)
			{
				// The sub camera's rect set before Start is read once. Its y and height are mapped
				// into the fitted area, and y is shifted by an amount proportional to how far the
				// aspect is from 1.5.
				subRect = camera.rect;
				fGap = (1.5f - (screenH / screenW)) * (subRect.y - 0.05f);
				viewRect = new Rect(viewRect.x, viewRect.y + subRect.y + fGap, viewRect.width, viewRect.height * subRect.height);
			}
			
			camera.rect = viewRect;
		}
		if(screenH / screenW > 1.5f) // H Over
		{
			// Same calculation as the wide case, with the width deciding the fitted height and the
			// bars placed at the top and bottom.
			screenValue = Screen.width * 1.5f;
			gapValue = ((Screen.height) / 2.0f - screenValue / 2) - 0.5f;
			float value = gapValue / Screen.height;
			viewRect = new Rect(0, value, 1, 1 - value * 2);
			
			if(m_bSubCam)
			{
				subRect = camera.rect;
				fGap = (1.5f - (screenH / screenW)) * (subRect.y - 0.05f);
				viewRect = new Rect(viewRect.x, viewRect.y + subRect.y + fGap, viewRect.width, viewRect.height * subRect.height);
			}
			
			camera.rect = viewRect;
		}
	}
	// Use this for initialization
	void Start () {
		SetScreenRate();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
