/*
 * Keeps a HUD element's horizontal placement stable across screen shapes by storing it relative to
 * (width * 3/4) / height, which is 1 at 4:3. In the editor, Moo_CamCaller calls setScreenPoint
 * before each render, so edits to the transform are read back into the stored values. In play
 * mode, FixedUpdate calls updatePos with the current screen size. With noScaling only a horizontal
 * position is stored; otherwise the edges are stored, and both centre and width follow the ratio,
 * plus height when includeVertical is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MooCamPosHorz : MonoBehaviour {
    
    
    public float horzVal = 0.5f;

    public bool getEditorPlacement = true;  //"Gets the quad placement from its child position and scale in the editor." ,
    
    public float edgePosX = 0.5f;
    public float edgePosY = 0.25f;
    public float edgeNegX = 0.5f;
    public float edgeNegY = 0.5f;
    
    public bool   noScaling = true;  //"Makes the quad placement not be scaled."
    public bool   includeVertical = false;

    private int    frameCount;

    private float  lastWidth = -1;
    private float  lastHeight = -1;
    
    private void Start () {
    }

    public void setScreenPoint(int ScreenX, int ScreenY) {
        float screenWidth = ScreenX;
        float screenHeight = ScreenY;
        
        // do nothing by default unless we're in edit mode
        if( getEditorPlacement && ! Application.isPlaying ) {
            if( noScaling ) {
                // Reapplying the stored value on a size change before reading it back keeps a
                // resize from being recorded as a move.
                if( screenWidth != lastWidth || screenHeight != lastHeight ) {
                    updatePos( screenWidth, screenHeight );
                }
                // At 1920x1080 the ratio is 1440/1080 = 1.333, so a local x of 0.667 stores a
                // horzVal of 0.5.
                float screenRatio = (screenWidth * 3 / 4) / screenHeight;
                float correctPos = transform.localPosition.x / screenRatio;
                horzVal = correctPos;
            }
            if( !noScaling ) {
                if( screenWidth != lastWidth || screenHeight != lastHeight ) {
                    updatePos( screenWidth, screenHeight );
                }
                float ratio = (screenWidth * 3 / 4) / screenHeight;

                // get hud edges
                edgeNegX = (transform.localPosition.x - transform.localScale.x * 0.5f) / ratio;
                edgePosX = (transform.localPosition.x + transform.localScale.x * 0.5f) / ratio;
                edgeNegY = transform.localPosition.y - transform.localScale.y * 0.5f;
                edgePosY = transform.localPosition.y + transform.localScale.y * 0.5f;
            }
        }
        // Recorded in every mode, so the edit-mode size check compares against the previous call.
        lastWidth = ScreenX;
        lastHeight = ScreenY;
       
	}

    public void updatePos( float screenWidth, float screenHeight ) {
        if( noScaling ) {
            float screenRatio = (screenWidth*3f/4f) / screenHeight;
            Vector3 moveTo = new Vector3( horzVal * screenRatio, transform.localPosition.y, transform.localPosition.z );
            transform.localPosition = moveTo;
        }
        if( !noScaling ) {
            float ratio = (screenWidth*3f/4f) / screenHeight;

            // set size of hud
            float posX = ((edgeNegX + edgePosX) * 0.5f);
            float posY = transform.localPosition.y;
            if(includeVertical)
                posY = (edgeNegY + edgePosY) * 0.5f;
            Vector3 center = new Vector3( posX * ratio, posY, transform.localPosition.z );
            transform.localPosition = center;
            float scaleX = (edgePosX - edgeNegX) * ratio;
            float scaleY = transform.localScale.y;
            if(includeVertical)
                scaleY = edgePosY - edgeNegY;
            transform.localScale = new Vector3( scaleX, scaleY, transform.localScale.z );
        }
    }

    
    // Update is called once per frame
    private void FixedUpdate () {
        if( frameCount > -1 && Application.isPlaying ) {
            updatePos( Screen.width, Screen.height ); 
        }
        frameCount++;
    }
}
