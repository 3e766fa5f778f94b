/*
 * Moves, rotates and resizes this card in response to the static events raised by LevelManagerScr,
 * but only while activeCard is set. Subscribing in OnEnable and unsubscribing in OnDisable keeps
 * disabled cards from reacting. ItemPick is reached through SendMessage after a raycast hit and
 * marks the card active.
 */
using UnityEngine;

public class CardScr : MonoBehaviour {
    public bool activeCard;
    private float moveSpeed = 4f;
    public int cardSize = 1;

    void OnEnable(){
        LevelManagerScr.OnPickMoveX += OnPickMoveX;
        LevelManagerScr.OnPickMoveY += OnPickMoveY;   
        LevelManagerScr.OnRotate += OnRotate;  
        LevelManagerScr.OnZoom += OnZoom;
    }

    void OnDisable(){
        LevelManagerScr.OnPickMoveX -= OnPickMoveX;
        LevelManagerScr.OnPickMoveY -= OnPickMoveY;
        LevelManagerScr.OnRotate -= OnRotate;        
        LevelManagerScr.OnZoom -= OnZoom;       
    }

    void OnRotate(float passVal){
        if(activeCard){
            transform.Rotate(0f, 0f, passVal);
        }
    }
    void OnZoom(float passVal){
        if(activeCard){
            // Zoom cycles through four sizes from the base 1 x 1.4: each step adds 0.5 x 0.7, so
            // size 4 is 2.5 x 3.5, and the next zoom snaps back to base. The passed value is
            // ignored.
            if(cardSize>=4){
                transform.localScale=new Vector3(1f, 1.4f, 1f);
                cardSize=1;
            }else{
                transform.localScale += new Vector3(0.5f, 0.7f, 0.5f);
                cardSize+=1;
            }
        }
    }
    
    void OnPickMoveX(float passVal){
        if(activeCard){
            transform.Translate(Vector3.right*passVal*moveSpeed, Space.World);
        }
    }
    
    void OnPickMoveY(float passVal){
        if(activeCard){
            transform.Translate(Vector3.up*passVal*moveSpeed, Space.World);
        }
    }
    
    public void ItemPick() {
        activeCard = true;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
