/*
 * Pickup or projectile item that counts down a lifetime, can drift in a set direction, and applies
 * an effect when a collider with a listed tag enters its trigger. Init sets the lifetime and the
 * sprite color. A lifetime of -1 or zero stops both the countdown and the drift. On a matching
 * hit, the chosen DoIt effect runs against the touching PlayerController or the CardManager
 * controllers, and then the food's color is added to that player's trail. Tail hits only shrink
 * the owning snake and leave the item in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoodBase : MonoBehaviour {
    public enum DoIt {
        AddChlid,
        AddSelfColor,
        AddSelfLength,
        SelfDie,
        ChildSelfDie,
        BackMainCard,
        None
    }

    public Transform headPhoto;
    public DoIt doIt = DoIt.None;
    public List<string> hitTag = new List<string>();

    /// <summary>
    /// A value of -1 means no lifetime. Update runs the countdown and the movement only while this
    /// is above zero, so an item that never gets Init neither moves nor expires.
    /// </summary>
    private float dieTime = -1;
    public bool isStudyUse = false;
    bool move = false;
    Vector3 moveDir;

    public void Init(float value, Color color) {
        dieTime = value;
        GetComponent<SpriteRenderer>().color = color;
    }

    /// <summary>
    /// Starts drifting along _t at 2 units per second and turns headPhoto so its local up axis
    /// points along _t. For example, _t = (1,0) gives a signed angle of -90.
    /// </summary>
    public void GoDirTarget(Vector2 _t) {
        move = true;
        moveDir = _t;
        if (headPhoto) {
            float angle = Vector2.SignedAngle(Vector2.up, moveDir);
            headPhoto.transform.localEulerAngles = new Vector3(0, 0, angle);
        }
    }

    void Update() {
        if (dieTime != -1 && dieTime > 0f) {
            dieTime -= Time.deltaTime;
            if (move) {
                transform.Translate(moveDir * 2 * Time.deltaTime);
            }
            if (dieTime <= 0) {
                Destroy(gameObject);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (hitTag.Contains(other.tag)) {
            if (other.tag == "tail") {
                LineCollison line = other.GetComponent<LineCollison>();
                if (line)
                    line.player.GetComponent<PlayerController>().AddSelfLength(-0.3f);
                return;
            }
            PlayerController player = other.GetComponent<PlayerController>();
            switch (doIt) {
                case DoIt.AddChlid:
                    if (isStudyUse)
                        CardManager.Instance.StudyC.snakeManager.CreateSnakeChild(GetComponent<SpriteRenderer>().color);
                    else {
                        CardManager.Instance.MainC.snakeManager.CreateSnakeChild(GetComponent<SpriteRenderer>().color);
                        CardManager.Instance.MainC.pencilManager.AddRefillStep(0.1f);
                    }
                    break;
                case DoIt.SelfDie:
                    player.SelfDie();
                    break;
                case DoIt.AddSelfLength:
                    player.AddSelfLength();
                    break;
                case DoIt.ChildSelfDie:
                    player.SelfDie();
                    break;
                case DoIt.AddSelfColor:
                    break;
                case DoIt.BackMainCard:
                    CardManager.Instance.LoadMainCard(CardManager.Instance.StudyC.loadPanel);
                    break;
                case DoIt.None:
                default:
                    break;
            }
            // Runs for every effect except the tail case, which returned early, so even None adds
            // this food's color to the player.
            player.AddSelfColor(GetComponent<SpriteRenderer>().color);
        }
        // Any collider other than footcolor consumes the item, even one whose tag is not in
        // hitTag. In study use the collider is turned off for 3 seconds instead, and CanColl turns
        // it back on.
        if (other.tag != "footcolor") {
            if (isStudyUse) {//存在两个触发器，故延迟销毁
                gameObject.GetComponent<Collider2D>().enabled = false;
                Invoke("CanColl", 3);
            }
            else
                Destroy(gameObject);
        }
    }
    void CanColl() {
        gameObject.GetComponent<Collider2D>().enabled = true;
    }
}
