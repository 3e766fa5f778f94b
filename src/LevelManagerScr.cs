/*
 * Runs a viewer for six cards: it keeps their order, lays out one to six of them, turns touch
 * input into swipes or drags, and draws the menu with OnGUI. In Single view a horizontal swipe
 * moves the front card, and a release away from the centre advances the deck by one. In Multi view
 * a tap raycasts to pick the active card, and drags are broadcast through static events that each
 * CardScr filters by its activeCard flag. ShowMenu keeps the menu visible for five seconds after
 * each touch. When proSw is false, rotate and size start a timer that resets the layout and shows
 * a notice.
 */
using UnityEngine;
using System.Collections;

public class LevelManagerScr : MonoBehaviour{
    /// <summary>
    /// Base button size in pixels, from which every GUI rect is derived; the margin buttSize/10 is
    /// 5 at the default of 50.
    /// </summary>
    public int buttSize = 50;
    public GUISkin guiSkin;
    /// <summary>
    /// Fixed deck; the loops and layouts here index 0 to 5, so it must hold at least six cards.
    /// </summary>
    public GameObject[] cardObjOrig;
    /// <summary>
    /// Current order of the deck, with index 0 as the front card in Single view and the first slot
    /// in each Multi layout.
    /// </summary>
    public GameObject[] cardObj;
    /// <summary>
    /// Offset into cardObjOrig that RotatePos advances, wrapping from 5 back to 0.
    /// </summary>
    public int topCard;
    public bool menuShow = true;
    /// <summary>
    /// Compared literally against "Single"; any other value takes the Multi branches.
    /// </summary>
    public string viewType = "Single";
    /// <summary>
    /// Number of cards shown in Multi view, kept between 2 and 6 by the menu buttons.
    /// </summary>
    public int nCards = 1;
    public bool mouseIsDown;
    private float initX;
    private float initY;
    private float lastX;
    private float lastY;
    private float deltaX;
    private float deltaY;
    public float movSpeed = 1f;
    public bool coroRunning;
    private int fSize = 14;
    /// <summary>
    /// exitSw and exitQ implement a two-press exit: the first press arms it and appends "?" to the
    /// EXIT label.
    /// </summary>
    public bool exitSw;
    public string exitQ = string.Empty;
    public bool proSw = true;
    public bool showProCon;
    private bool unproCo;
    private int unproTime = 20;
    private string proStr;
    
    public delegate void MoveDelegate(float mVal);
    
    public static event MoveDelegate OnPickMoveX;
    public static event MoveDelegate OnPickMoveY;
    public static event MoveDelegate OnRotate;
    /// <summary>
    /// Raised with +1 when exit confirmation opens and -1 when it is cancelled; it is null-checked
    /// before each call.
    /// </summary>
    public static event MoveDelegate OnBackEvent;
    public static event MoveDelegate OnZoom;
    
    /// <summary>
    /// Doubles the button and font sizes on screens at least 640 pixels wide; there is no path back
    /// to the smaller sizes.
    /// </summary>
    public void CheckHd(){
        if(Screen.width>=640){
            buttSize=100;
            fSize=28;
        }
    }
    
    /// <summary>
    /// Shows the menu, then hides it after five seconds; coroRunning lets Update stop a running
    /// copy before it restarts the timer.
    /// </summary>
    IEnumerator ShowMenu(){
        menuShow = true;
        coroRunning = true;
        yield return new WaitForSeconds(5);
        menuShow = false;
        coroRunning = false;
    }
    
	// Use this for initialization
	void Start () {
        // Built once here, so it uses the value of unproTime at startup.
        proStr = "\nCard Size and Rotate features are limited to "+unproTime+" secs. Buy Digital AR cards for ps vita s+ edition for unlimited time on these features, AdFree and to help us develop more free stuff. Thank you";

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        CheckHd();
        // InitCardObj must run before InitPlaceCards because the layout reads cardObj.
        InitCardObj();
        InitPlaceCards(1);
        StartCoroutine("ShowMenu");
	}
	
    /// <summary>
    /// Rebuilds cardObj as cardObjOrig[(topCard+1+a) mod 6]. With topCard 0 it becomes orig
    /// 1,2,3,4,5,0 and topCard becomes 1; the next call gives 2,3,4,5,0,1, so each call brings the
    /// next card to the front.
    /// </summary>
    void RotatePos(){
        int i = topCard;
        
        for(int a=0; a <= 5; a++){
            if(i>=5){
                    i=0;
                }else{
                    i+=1;
                }
           cardObj[a]=cardObjOrig[i];
        }
        topCard+=1;
        if(topCard>=6){
            topCard=0;
        }
    }
    
    /// <summary>
    /// Restores the original order and resets topCard, undoing every earlier RotatePos.
    /// </summary>
    void InitCardObj(){
            cardObj[0]=cardObjOrig[0];
            cardObj[1]=cardObjOrig[1];
            cardObj[2]=cardObjOrig[2];
            cardObj[3]=cardObjOrig[3];
            cardObj[4]=cardObjOrig[4];
            cardObj[5]=cardObjOrig[5];
            topCard=0;
    }
    
    /// <summary>
    /// Casts a ray from the main camera through the screen point. It clears every card first and
    /// then sends ItemPick to the hit object, so at most one card ends up active.
    /// </summary>
    void CheckHit(float xCoord, float yCoord){
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(xCoord, yCoord, 0));
        if(Physics.Raycast(ray, out hit)){
            if(hit.collider!=null){
                ResetActiveCard();
                hit.collider.SendMessage("ItemPick");
            }
        }
    }
    
    /// <summary>
    /// Measures movement since the previous sample, then copies lastX and lastY into initX and
    /// initY so the next call counts only new movement.
    /// </summary>
    void MouseIsDrag(){
        deltaX = lastX-initX;
        deltaY = lastY-initY;
        Debug.Log("deltax-"+deltaX);
        Debug.Log("deltay-"+deltaY);
        if(viewType=="Single"){
            cardObj[0].transform.Translate(Vector3.right*Time.deltaTime*movSpeed*deltaX, Space.World);
        }else{
			        OnPickMoveX(Time.deltaTime*movSpeed*deltaX);
			        OnPickMoveY(Time.deltaTime*movSpeed*deltaY);	        
        }
        initX = lastX;
        initY = lastY;
        
    }
    
    
    /// <summary>
    /// Each block reads the phase of touch 0, and only one phase can match in a frame. The touch
    /// deltaPosition is scaled by Time.deltaTime and movSpeed to give a distance that does not
    /// depend on frame rate.
    /// </summary>
    void Update () {
        if(viewType=="Single"){
            if(Input.touchCount>0){
                if(Input.GetTouch(0).phase==TouchPhase.Moved){
                    Vector2 touchDelta = Input.GetTouch(0).deltaPosition;
                    deltaX = touchDelta.x;
                    deltaY = touchDelta.y;
                    if(viewType=="Single"){
                       cardObj[0].transform.Translate(Vector3.right*Time.deltaTime*movSpeed*deltaX, Space.World);
                    }
                    initX = lastX;
                    initY = lastY;
                }
            }

            
            if(Input.touchCount>0){
                // Restarts the five-second menu timer from the latest touch; stopping the old copy
                // first prevents it from hiding the menu early.
                if(Input.GetTouch(0).phase==TouchPhase.Began){
                    if(coroRunning){
                        StopCoroutine("ShowMenu");
                    }
                    StartCoroutine("ShowMenu");
                    mouseIsDown = true;
                    Vector2 touchPos = Input.GetTouch(0).position;
                    initX = touchPos.x;
                    initY = touchPos.y;
                }
            }
            
            if(Input.touchCount>0){
                if(Input.GetTouch(0).phase==TouchPhase.Ended){
                     // Release snap: a front card within 0.2 of the centre on x returns to the
                     // origin. For example, a card at x = 0.5 advances the deck, and
                     // InitPlaceCards(1) then places the new front card at the origin.
                     if(cardObj[0].transform.position.x >-0.2 && cardObj[0].transform.position.x <0.2){
                        cardObj[0].transform.position=new Vector3(0,0,0);
                    }else{
                        RotatePos();
                        InitPlaceCards(1);
                    }
                    mouseIsDown=false;
                }
            }
            
        }else{
             if(Input.touchCount>0){
                if(Input.GetTouch(0).phase==TouchPhase.Moved){
                    Vector2 touchDelta = Input.GetTouch(0).deltaPosition;
                    deltaX = touchDelta.x;
                    deltaY = touchDelta.y;
			                OnPickMoveX(Time.deltaTime*movSpeed*deltaX);
        			        OnPickMoveY(Time.deltaTime*movSpeed*deltaY);
                    initX = lastX;
                    initY = lastY;
                }
            }
            
            if(Input.touchCount>0){
                if(Input.GetTouch(0).phase==TouchPhase.Began){
                    if(coroRunning){
                        StopCoroutine("ShowMenu");
                    }
                    StartCoroutine("ShowMenu");
                    mouseIsDown = true;
                    Vector2 touchPos = Input.GetTouch(0).position;
                    initX = touchPos.x;
                    initY = touchPos.y;
                    // In Multi view the touch that starts a drag also selects the card under the
                    // finger.
                    CheckHit(initX, initY);
                }
            }
            
            if(Input.touchCount>0){
                if(Input.GetTouch(0).phase==TouchPhase.Ended){
                    mouseIsDown=false;
                }
            }   
        }
	}
	
	/// <summary>
	/// Assumes that each of the six cards carries a CardScr component.
	/// </summary>
	void ResetActiveCard(){
	    for(int a=0; a <= 5; a++){
	        cardObj[a].GetComponent<CardScr>().activeCard = false;
	    }
	}
	
    /// <summary>
    /// Cancels any pending UnproReset and hides the notice, then returns every card to zero
    /// rotation and the base 1 x 1.4 scale.
    /// </summary>
    void RotateZero(){
        showProCon=false;
        if(unproCo){
            StopCoroutine("UnproReset");
            unproCo=false;   
        }
        for(int a=0; a <= 5; a++){
            cardObj[a].transform.rotation= Quaternion.Euler(0f, 0f, 0f);
            cardObj[a].transform.localScale=new Vector3(1f, 1.4f, 1f);
        }
    }
    /// <summary>
    /// Turns every card 270 degrees about z from the reset pose, for the Multi layouts.
    /// </summary>
    void RotateSide(){
        RotateZero();
        for(int a=0; a <= 5; a++){
            cardObj[a].transform.Rotate(0f, 0f, 270f);
        }
    }    
    /// <summary>
    /// Rebuilds the Multi layout from the original order and activates the front card, so drags and
    /// buttons have a target without a tap.
    /// </summary>
    void MultiSet(){
        showProCon=false;
        if(unproCo){
            StopCoroutine("UnproReset");
            unproCo=false;   
        }
        InitCardObj();
        InitPlaceCards(nCards);
        ResetActiveCard();
        cardObj[0].GetComponent<CardScr>().activeCard=true;
    }
    
    /// <summary>
    /// One card: all six are stacked at the origin with z from 0 to 5 in cardObj order. Two to six
    /// cards: the shown cards are placed on a grid, and the rest are parked at z = -10. Any other
    /// count changes nothing.
    /// </summary>
    void InitPlaceCards(int numCards){
        if(numCards==1){
            // RotateZero runs first so that cards turned sideways in Multi view stand upright
            // again.
            RotateZero();
            Camera.main.orthographicSize = 1;
            cardObj[0].transform.position=new Vector3(0f, 0f, 0f);
            cardObj[1].transform.position=new Vector3(0f, 0f, 1f);
            cardObj[2].transform.position=new Vector3(0f, 0f, 2f);
            cardObj[3].transform.position=new Vector3(0f, 0f, 3f);
            cardObj[4].transform.position=new Vector3(0f, 0f, 4f);
            cardObj[5].transform.position=new Vector3(0f, 0f, 5f);
        }
        if(numCards==2){
            Camera.main.orthographicSize = 3;
            RotateSide();
            cardObj[0].transform.position=new Vector3(0f, 1.6f, 0f);
            cardObj[1].transform.position=new Vector3(0f, -1.6f, 0f);
            cardObj[2].transform.position=new Vector3(0f, 0f, -10f);
            cardObj[3].transform.position=new Vector3(0f, 0f, -10f);
            cardObj[4].transform.position=new Vector3(0f, 0f, -10f);
            cardObj[5].transform.position=new Vector3(0f, 0f, -10f);
        }
        if(numCards==3){
            Camera.main.orthographicSize = 3;
            RotateSide();
            cardObj[0].transform.position=new Vector3(0f, 1.6f, 0f);
            cardObj[1].transform.position=new Vector3(0f, 0f, 0f);
            cardObj[2].transform.position=new Vector3(0f, -1.6f, 0f);
            cardObj[3].transform.position=new Vector3(0f, 0f, -10f);
            cardObj[4].transform.position=new Vector3(0f, 0f, -10f);
            cardObj[5].transform.position=new Vector3(0f, 0f, -10f);
        }
        if(numCards==4){
            Camera.main.orthographicSize = 3;
            RotateSide();
            cardObj[0].transform.position=new Vector3(-1f, 2f, 0f);
            cardObj[1].transform.position=new Vector3(-1f, -2f, 0f);
            cardObj[2].transform.position=new Vector3(1f, 2f, 0f);
            cardObj[3].transform.position=new Vector3(1f, -2f, 0f);
            cardObj[4].transform.position=new Vector3(0f, 0f, -10f);
            cardObj[5].transform.position=new Vector3(0f, 0f, -10f);
        }
        if(numCards==5){
            Camera.main.orthographicSize = 3;
            RotateSide();
            cardObj[0].transform.position=new Vector3(-1f, 2f, 0f);
            cardObj[1].transform.position=new Vector3(-1f, -2f, 0f);
            cardObj[2].transform.position=new Vector3(1f, 2f, 0f);
            cardObj[3].transform.position=new Vector3(1f, -2f, 0f);
            cardObj[4].transform.position=new Vector3(0f, 0f, 0f);
            cardObj[5].transform.position=new Vector3(0f, 0f, -10f);
        }
        if(numCards==6){
            Camera.main.orthographicSize = 3;
            RotateSide();
            cardObj[0].transform.position=new Vector3(-1f, 2f, 0f);
            cardObj[1].transform.position=new Vector3(-1f, 0f, 0f);
            cardObj[2].transform.position=new Vector3(-1f, -2f, 0f);
            cardObj[3].transform.position=new Vector3(1f, 2f, 0f);
            cardObj[4].transform.position=new Vector3(1f, 0f, 0f);
            cardObj[5].transform.position=new Vector3(1f, -2f, 0f);
        }
    }
    
    
    /// <summary>
    /// Each press turns the active card by 20 degrees about z.
    /// </summary>
    void RotateCard(){
	        OnRotate(20);
    }
    
    /// <summary>
    /// The flags are set after MultiSet because MultiSet clears both showProCon and unproCo;
    /// setting them first would leave the notice hidden.
    /// </summary>
    IEnumerator UnproReset(){
        unproCo=true;
        yield return new WaitForSeconds(unproTime);
        MultiSet();
        showProCon=true;
        unproCo=false;
    }
    
    void OnGUI () {
        if (menuShow){
            if (guiSkin)
    	      GUI.skin = guiSkin;
            GUI.skin.button.fontSize=fSize;
            if(exitSw){
                // The Cancel button and the link button are drawn only while an exit is armed.
                if (GUI.Button(new Rect(Screen.width-buttSize/10-buttSize*2, buttSize/10*2+buttSize, buttSize*2, buttSize), "Cancel")){
                    exitQ=string.Empty;
                    exitSw=false;
                     if (OnBackEvent != null)
									        OnBackEvent(-1);
                }
                if (GUI.Button(new Rect(Screen.width-buttSize/10-buttSize*4, buttSize/10*3+buttSize*2, buttSize*4, buttSize), "www.lordedor.com")){
                    Application.OpenURL("http://www.lordedor.com");
                }                                                                
            }
            // With exitSw already set, this press quits; otherwise it arms the exit and the label
            // reads "EXIT?".
            if (GUI.Button(new Rect(Screen.width-buttSize/10-buttSize*1.2f, buttSize/10, buttSize*1.2f, buttSize), "EXIT"+exitQ)){
                if(exitSw){
                    Application.Quit();
                }else{
                    exitQ="?";
                    exitSw=true;
                     if (OnBackEvent != null)
									        OnBackEvent(1);
                }
            }
            
            if (GUI.Button(new Rect(buttSize/10, buttSize/10, buttSize*2, buttSize), viewType)){
                if(viewType=="Single"){
                    viewType="Multi";
                    // Multi view needs at least two cards, so a count of 1 is raised to 2.
                    if(nCards==1){
                        nCards=2;
                    }                    
                    MultiSet();
                }else{
                    viewType="Single";
                    InitPlaceCards(1);
                }
            }
            if(viewType=="Multi"){
                
                if(GUI.Button(new Rect(buttSize/10*3+buttSize*3, buttSize/10, buttSize, buttSize), "ROT")){
                    RotateCard();
                    // Starts the timer only if one is not already running, so later presses within
                    // the window do not extend it.
                    if(!proSw){
                        if(!unproCo){
                             StartCoroutine("UnproReset");
                        }
                    }
                }
                if(GUI.Button(new Rect(buttSize/10*4+buttSize*4, buttSize/10, buttSize*2, buttSize), "SIZE")){
	                    OnZoom(1);
                    if(!proSw){
                        if(!unproCo){
                             StartCoroutine("UnproReset");
                        }
                    }
                }
                
                if(GUI.Button(new Rect(buttSize/10*2+buttSize*2, buttSize/10, buttSize, buttSize), nCards+string.Empty)){
                    // The count cycles 2, 3, 4, 5, 6 and then back to 2; each change rebuilds the
                    // layout.
                    if(nCards<=5){
                        nCards+=1;
                    }else{
                        nCards=2;
                    }
                    MultiSet();
                }
            }
        }
        // Drawn whether or not the menu is visible, as a box five buttSize square centred on the
        // screen with a small X button at its top-right corner.
        if(showProCon){
            GUI.skin=guiSkin;
            GUI.skin.label.fontSize=fSize;
            GUI.Box(new Rect(Screen.width/2-buttSize*2.5f, Screen.height/2-buttSize*(2.5f), buttSize*5, buttSize*5), string.Empty);
            GUI.Label(new Rect(Screen.width/2-buttSize*2.5f+10, Screen.height/2-buttSize*(2.5f)+10, buttSize*5, buttSize*5), proStr);
            if (GUI.Button(new Rect(Screen.width/2-buttSize*2.5f, Screen.height/2+buttSize*(2.5f)-buttSize-10, buttSize*5, buttSize), "Buy Digital AR Cards S+ ED")){
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.lordedor.digiarcardz");
            }
            if (GUI.Button(new Rect(Screen.width/2+buttSize*2.5f-buttSize/4, Screen.height/2-buttSize*(2.5f)-buttSize/4, buttSize/2, buttSize/2), "X")){
                showProCon=false;
            }
        }
        
    }

    
}
