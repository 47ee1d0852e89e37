/*
 * Lets the user pick a drawn object and drag it with an arrow handle. The first click outside UI
 * selects the first object PM.LightCurrSelectLine reports at the mouse and places the handle
 * there. A later click either grabs an arrow, picks another object, or deselects on empty space.
 * While an arrow is held, the handle and the selected object follow PM.CurrMousePosit, each
 * keeping the offset measured at the grab, and releasing the button ends the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PencilLineMove : MonoBehaviour {
    public SpriteRenderer[] arrows = new SpriteRenderer[3];//x,y,z
    public GameObject arrow;
    private bool isOnceDown = false;
    private bool isMove = false;
    /// <summary>
    /// Set from the arrow object's name, which must parse as an unsigned integer; 0 means no axis.
    /// </summary>
    private uint arrowAxis = 0;//1：x 2:y 3：z 

    private Transform selectTrans = null;
    private Vector2 selectStep = Vector2.zero;
    private Vector3 arrowStep = Vector3.zero;
    private Vector3 curMousePosition;
    public bool isTouchUI = false;

    private PencilManager _pm;
    /// <summary>
    /// Looked up once from CardManager and then cached.
    /// </summary>
    private PencilManager PM {
        get {
            if (_pm == null) {
                _pm = CardManager.Instance.MazeC.pencilManager;
            }
            return _pm;
        }
    }

    /// <summary>
    /// Resets selection and drag state as the tool is activated. OffLineMove hides the handle and
    /// clears the axis but leaves isOnceDown as it was, so this method is what clears it.
    /// </summary>
    public void UpLineMove() {
        isOnceDown = false;
        isMove = false;
        gameObject.SetActive(true);
    }
    public void OffLineMove() {
        arrow.SetActive(false);
        gameObject.SetActive(false);
        arrowAxis = 0;
    }

    void Update() {
        IsTouchUI();
        curMousePosition= Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (!isOnceDown && Input.GetMouseButtonDown(0) && !isTouchUI) {
            var lightTrans = PM.LightCurrSelectLine(curMousePosition);
            Transform selectLightTrans = null;
            if (lightTrans != null && lightTrans.Length > 0) {
                selectLightTrans = lightTrans[0];
            }
            if (selectLightTrans) {
                selectTrans = selectLightTrans;
                isOnceDown = true;
                // The handle is placed at z = -1 whatever depth the converted mouse position has.
                transform.position = new Vector3(curMousePosition.x, curMousePosition.y, -1);
                arrow.SetActive(true);
            }
        } else if (isOnceDown && !isMove && Input.GetMouseButtonDown(0) && !isTouchUI) {
            Vector3 mousePosition = curMousePosition;
            mousePosition.z = -1;
            Transform[] currTransArr = PM.LightCurrSelectLine(curMousePosition);
            Transform currTransL = null;

            if (currTransArr != null) {
                // A hit tagged Arrow wins at once. Without one, the last entry in the array is
                // kept, because each pass overwrites currTransL.
                for (int i = 0; i < currTransArr.Length; i++) {
                    if (currTransArr[i].tag == "Arrow") {
                        currTransL = currTransArr[i];
                        break;
                    }
                    currTransL = currTransArr[i];
                }
            }

            if (currTransL && currTransL.tag == "Arrow") {
                arrowAxis = uint.Parse(currTransL.name);
                if (arrowAxis != 0) {
                    isMove = true;
                    // Grab offsets: the handle's is measured with z = -1, the object's in x and y
                    // only. For example, a mouse at (5,3) with the handle at (4,2,-1) gives
                    // arrowStep (1,1,0).
                    arrowStep = mousePosition - transform.position;
                    selectStep = new Vector2(curMousePosition.x - selectTrans.position.x, curMousePosition.y - selectTrans.position.y);
                }
            } else if (currTransL) {
                arrowAxis = 0;
                selectTrans = currTransL;
                transform.position = new Vector3(curMousePosition.x, curMousePosition.y, -1);
            } else {
                isOnceDown = false;
                arrowAxis = 0;
                arrow.SetActive(false);
            }
            UpdateArrowColor();
        } else if (isMove && Input.GetMouseButton(0)) {
            Vector3 currV3 = PM.CurrMousePosit;
            currV3.z = -1;
            currV3 -= arrowStep;
            Vector3 currselectV3 = PM.CurrMousePosit - selectStep;
            // Axis 1 pins x so only y moves, axis 2 pins y so only x moves, and axis 3 moves both.
            // Continuing the example, dragging to (7,6) gives (6,5,-1); with axis 1, x is reset to
            // 4, so the handle goes to (4,5,-1).
            switch (arrowAxis) {
                case 1:
                    currV3.x = transform.position.x;
                    currselectV3.x = selectTrans.position.x;
                    transform.position = currV3;
                    selectTrans.position = currselectV3;
                    break;
                case 2:
                    currV3.y = transform.position.y;
                    currselectV3.y = selectTrans.position.y;
                    transform.position = currV3;
                    selectTrans.position = currselectV3;
                    break;
                case 3:
                    transform.position = currV3;
                    selectTrans.position = currselectV3;
                    break;
                default:
                    break;
            }
        } else if (Input.GetMouseButtonUp(0)) {
            isMove = false;
            arrowAxis = 0;
            UpdateArrowColor();
        }
    }

    void IsTouchUI() {
        // Counts as UI when the first touch or the mouse pointer is over a UI element, or when the
        // button is held while a UI object is selected.
        if (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
            isTouchUI = true;
        } else if (EventSystem.current.IsPointerOverGameObject()) {
            isTouchUI = true;
        } else if (Input.GetMouseButton(0) && EventSystem.current.currentSelectedGameObject != null) {
            isTouchUI = true;
        } else {
            isTouchUI = false;
        }

    }

    void UpdateArrowColor() {
        // Only the chosen arrow is recoloured. The default case, reached with axis 0 after a
        // release or deselection, restores all three base colours.
        switch (arrowAxis) {
            case 1:
                arrows[0].color = new Color(1f, 1f, 0f);
                break;
            case 2:
                arrows[1].color = new Color(1f, 0.5f, 0f);
                break;
            case 3:
                arrows[2].color = new Color(0.5f, 0f, 0f, 0.2353f);
                break;
            default:
                arrows[0].color = new Color(0.5019f, 0.796f, 0.2275f);
                arrows[1].color = new Color(1f, 0f, 0f);
                arrows[2].color = new Color(0f, 0.4824f, 0f, 0.2353f);
                break;
        }
    }

}
