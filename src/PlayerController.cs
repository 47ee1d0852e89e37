/*
 * Drives one segment of a snake. Segments are linked through parent and child, and the one with
 * isHead set does the steering. A player head moves straight while babyTime lasts, once
 * eatExperienceOver is set. After the first click, ChangeDir makes it orbit a pivot beside it, and
 * each later click swaps the turning side. Other segments chase their parent's bottonLinePoint, a
 * trail point that lags by a few frames. On every head frame, length, speed, direction and width
 * are pushed into the shared SnakeManager. When a head dies, its child takes over, replays the old
 * tail path in MoveToParent and grows in PlusSelf, while a dying body segment splices itself out
 * of the chain.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {
    /// <summary>
    /// True when the first touch is over a UI object, or when the mouse is held while the
    /// EventSystem has a selected object. LateUpdate uses it so that clicks on UI do not steer.
    /// </summary>
    private bool IsTouchUI {
        // move	Codes of 'If InputDevice is Touch' for multiple uses
        get {
            if (Input.touchCount > 0) {
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
                    return true;
                }
            }
            if (Input.GetMouseButton(0) && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
                return true;
            return false;
        }
    }

    public SnakeManager SM;
    public TrailRenderer trailRenderer;
    public SpriteRenderer head;
    [HideInInspector]
    public Vector3 bottonLinePoint = new Vector3();
    [Space]
    public float forwardPower = 1f;

    public PlayerController parent;
    public PlayerController child;
    [Space]
    public bool isHead = false;
    public bool isDied = false;

    /// <summary>
    /// Orbit rate factor. Update turns the head around poivt by withPoivt * forwardPower *
    /// rotateDir degrees per second, and rotateDir's sign sets the way round.
    /// </summary>
    public float withPoivt = 1;
    public int rotateDir = 1;
    [Range(0.1f, 100)]
    public float w_Length = 1;
    [Range(0.1f, 2.5f)]
    public float w_Width = 0.5f;

    public Vector3 poivt = Vector3.zero;
    public float poivtDistance = 5;

    [HideInInspector]
    public Queue<Vector3> bottonlines = new Queue<Vector3>();

    public bool eatExperienceOver = false;
    public bool babyTime = true;
    Vector3 bestDier = Vector3.zero;
    public Vector3 currDir = Vector3.zero;

    public List<string> dieTag = new List<string>();

    /// <summary>
    /// Ring of the 50 most recent integer cells the player head entered. InitSelf fills it with
    /// zeros so walkIndex can index it from the start, which means cell (0,0) counts as already
    /// visited.
    /// </summary>
    List<Vector2Int> walkPoint = new List<Vector2Int>();
    public void InitSelf() {
        MakeTrailLength();
        for (int i = 0; i < 50; i++) {
            walkPoint.Add(Vector2Int.zero);
        }
        isDied = false;
        enabled = true;
        // The trail renderer is switched on only 0.2 seconds after setup.
        Invoke("ShowTrail", 0.2f);
    }

    void ShowTrail() {
        trailRenderer.enabled = true;
    }

    void MakeTrailLength() {
        // Trail lifetime follows the speed so the visible trail keeps length w_Length. For
        // example, w_Length 1 and forwardPower 1 give 35 seconds, and doubling forwardPower halves
        // that time.
        float time = w_Length / (forwardPower / 35f);
        if (trailRenderer.time != time)
            trailRenderer.time = time;
        if (trailRenderer.startWidth != w_Width)
            trailRenderer.startWidth = w_Width;

    }

    void Update() {
        if (isDied)
            return;
        if (!isAIContro && isHead) {
            if (babyTime) {
                //只按照当前方向前进
                if (eatExperienceOver) {
                    // The straight-line direction is latched from currDir the first time it is
                    // needed, and the head moves along it at a tenth of forwardPower per second.
                    if (bestDier == Vector3.zero)
                        bestDier = currDir;
                    transform.Translate(bestDier * forwardPower * 0.1f * Time.deltaTime);
                }
            }
            else {
                transform.RotateAround(poivt, Vector3.back, withPoivt * forwardPower * rotateDir * Time.deltaTime);
            }
        }
        if (!isHead) {
            if (parent == null) {
                Debug.LogError("parent== null");
                return;
            }
            // A body segment chases its parent's lagged trail point at forwardPower / 10 units per
            // second, so it trails a little behind the parent.
            transform.position = Vector3.MoveTowards(transform.position, parent.bottonLinePoint, forwardPower / 10 * Time.deltaTime);
        }

        if (trailRenderer.positionCount > 0) {
            bottonlines.Enqueue(trailRenderer.GetPosition(0));
            if (bottonlines.Count > 5) {
                bottonlines.Dequeue();
                bottonLinePoint = bottonlines.Peek();
            }
            else
                bottonLinePoint = trailRenderer.GetPosition(0);
        }
        else
            bottonLinePoint = transform.position;

        // currDir comes from the last two trail points and keeps its old value when they coincide.
        if (trailRenderer.positionCount >= 2) {
            var dir = (trailRenderer.GetPosition(trailRenderer.positionCount - 1) - trailRenderer.GetPosition(trailRenderer.positionCount - 2)).normalized;
            if (dir != Vector3.zero)
                currDir = dir;
        }
    }

    void LateUpdate() {
        if (isDied) {
            return;
        }
        if (isHead) {
            if (!isAIContro) {
                // Keyboard tuning for a player head: A and S change speed by one, and X adds 0.1
                // to the length. Z, just below, spawns a child for any head, AI heads included.
                if (Input.GetKeyDown(KeyCode.A)) {
                    forwardPower++;
                }
                if (Input.GetKeyDown(KeyCode.S)) {
                    forwardPower--;
                }
                if (Input.GetMouseButtonDown(0) && !IsTouchUI) {
                    ChangeDir();
                }
                if (Input.GetKeyDown(KeyCode.X)) {
                    w_Length += 0.1f;
                }
                // Only a cell not already in the ring counts as progress. Its distance from the
                // previous cell goes to SM, and walkIndex wraps from 49 back to 0. Casting to int
                // truncates toward zero, so (2.7, -0.4) becomes (2, 0).
                Vector2Int cell = Vect2Int(transform.position);
                if (!walkPoint.Contains(cell)) {
                    walkPoint[walkIndex] = cell;
                    SM.UpdateWalkDistance(Vector2.Distance(walkPoint[walkPreIndex], walkPoint[walkIndex]));
                    walkPreIndex = walkIndex;
                    walkIndex = ++walkIndex % 50;
                }
            }
            if (Input.GetKeyDown(KeyCode.Z)) {
                SM.CreateSnakeChild(new Color(0, 0.8118f, 0.9333f));
            }
            MakeTrailLength();
            BodyLifeLevel();
        }
    }
    public bool isAIContro = false;
    Vector2[] parentPath;//缓存位置

    int walkIndex = 0;
    int walkPreIndex = 0;

    Vector2Int Vect2Int(Vector2 _v) {
        return new Vector2Int((int)_v.x, (int)_v.y);
    }

    /// <summary>
    /// 身体寿命
    /// </summary>
    int framesSinceBestDir = 0;
    Vector2 bestDir = Vector2.zero;
    /// <summary>
    /// Runs every frame for a head. It publishes its state to SM and, in Maze games, treats an
    /// empty board as the end and calls SnakeHeadFinsh(true).
    /// </summary>
    void BodyLifeLevel() {
        SM.tailLenght = w_Length;
        SM.speed = forwardPower;
        SM.nowDir = currDir;
        SM.tailWidth = w_Width;
        FoodBase[] foods = new FoodBase[] { };
        if (CardManager.Instance.gameType == GameType.Maze) {
            foods = FindObjectsOfType<FoodBase>();
            SM.beanCount = foods.Length;
            if (SM.beanCount == 0) {
                isDied = true;
                SM.SnakeHeadFinsh(true);//主角死亡
            }
        }
        // The post-increment compares the old value, so the best direction is refreshed once every
        // 12 calls. In Maze games it points to the nearest food and stays unchanged when there is
        // none. Otherwise it comes from GetBestDir with plain rays.
        if (framesSinceBestDir++ > 10) {
            framesSinceBestDir = 0;
            if (CardManager.Instance.gameType == GameType.Maze) {
                float minDis = float.MaxValue;
                for (int i = 0; i < foods.Length; i++) {
                    float dis = Vector2.Distance(transform.position, foods[i].transform.position);
                    if (dis < minDis) {
                        minDis = dis;
                        bestDir = (foods[i].transform.position - transform.position).normalized;
                    }
                }
            }
            else {
                bestDir = GetBestDir(true);
            }
            SM.bestDir = bestDir;
        }
        // Turns currDir counterclockwise by about 90 degrees. Casting along this line both ways
        // measures the open width across the head, and SM gets the two hit points only when both
        // sides hit.
        Vector2 forwardRay = new Vector3(
                         currDir.x * Mathf.Cos(1.57f) - currDir.y * Mathf.Sin(1.57f),
                         currDir.x * Mathf.Sin(1.57f) + currDir.y * Mathf.Cos(1.57f),
                          0).normalized;
        int mask = -1 & ~(1 << 8);
        for (int i = 0; i < 360 / 5; i++) {
            RaycastHit2D b_hit = Physics2D.Raycast(transform.position, forwardRay, 100f, mask);
            RaycastHit2D b_hit2 = Physics2D.Raycast(transform.position, -forwardRay, 100f, mask);
            if (b_hit && b_hit2) {
                SM.UpdateBestBodyWidth(b_hit.point, b_hit2.point);
            }
        }
    }

    /// <summary>
    /// The first call ends babyTime and starts growth if it has not begun yet. It puts the pivot
    /// poivtDistance to the left of currDir, and the line at the end mirrors it through the head to
    /// the right. For example, a head at (0,0) with currDir (1,0) and distance 5 gives (0,5), then
    /// (0,-5). Each later call flips rotateDir and mirrors the pivot again. A head at (3,-1) with
    /// pivot (0,-5) gets (6,3), keeping the same radius on the other side.
    /// </summary>
    public void ChangeDir() {
        if (babyTime) {
            babyTime = false;
            if (!eatExperienceOver) {
                eatExperienceOver = true;
                StopCoroutine("MoveToParent");
                StartCoroutine("PlusSelf");
            }
            Vector3 forwardRayCW = new Vector3(
                currDir.x * Mathf.Cos(1.57f) - currDir.y * Mathf.Sin(1.57f),
                currDir.x * Mathf.Sin(1.57f) + currDir.y * Mathf.Cos(1.57f),
                 0).normalized;
            poivt = (transform.position + forwardRayCW * poivtDistance);
        }
        else
            rotateDir *= -1;
        poivt = transform.position - poivt + transform.position;
    }

    //initself
    public void InitSelf(bool isAI, Vector3 _bestDir, Vector2[] _path, int _rotateDir) {
        // Registers this segment as the next head with SM and with whichever card controller is
        // active.
        SM.UpdateNextHead(this);
        if (CardManager.Instance.cardType == CardType.Study) {
            CardManager.Instance.StudyC.UpdateNextHead(this);
        }
        else
            CardManager.Instance.MainC.UpdateNextHead(this);

        // With both a direction and a path, the new head first replays the path and then grows.
        // Otherwise it grows in place at once.
        if (_bestDir != Vector3.zero && _path != null) {
            bestDier = _bestDir;
            parentPath = _path;
            StartCoroutine("MoveToParent");
        }
        else {
            eatExperienceOver = true;
            StartCoroutine("PlusSelf");
        }
    }

    public void SelfDie() {
        // Death of a chain head, unless the main controller's isWuDi flag is set. The head is
        // marked dead and stops all coroutines. If a child exists, it becomes the new head and
        // this object is destroyed. Without a child, the game ends or the study card returns to
        // the main card.
        if (parent == null) {
            if (CardManager.Instance.MainC.setPanel.isWuDi)
                return;

            if (isAIContro) {
                foreach (var item in CardManager.Instance.MainC.pencilManager.pencilLines) {
                    item.DestSelf();
                }
                CardManager.Instance.MainC.pencilManager.pencilLines.Clear();
            }

            SM.dieCount++;
            isDied = true;
            isHead = false;
            StopAllCoroutines();
            if (child) {
                //最好的角度
                Vector3 bestDir = GetBestDir(false);
                Vector2[] newPath = SM.lineCollison.edgeCollider.points;

                // Study mode always hands over currDir and the old tail path. Otherwise the path
                // is passed only when a best direction exists and the path has more points than
                // lineCollison.startDis. With a null path, the child skips the replay and just
                // grows.
                if (CardManager.Instance.cardType == CardType.Study) {
                    child.InitSelf(isAIContro, currDir, newPath, rotateDir);
                }
                else if (bestDir != Vector3.zero && newPath.Length > SM.lineCollison.startDis) {
                    child.InitSelf(isAIContro, bestDir, newPath, rotateDir);
                }
                else {
                    child.InitSelf(isAIContro, bestDir, null, rotateDir);
                    Debug.LogWarning("bestDir == Vector3.zero");
                }
                UnityEngine.Object.Destroy(gameObject);
            }
            else {
                //game over

                if (CardManager.Instance.cardType == CardType.Study) {
                    CardManager.Instance.StudyC.LoadMainCard();
                }
                else
                    CardManager.Instance.MainC.GameOver(false);

                if (isAIContro) {
                    CardManager.Instance.MainC.aIPayerController.SnakeDontMove(false);
                    CardManager.Instance.MainC.aIPayerController.gameObject.SetActive(false);
                }
            }
            SM.lineCollison.Off();//计数无效
        }
        else {
            // A body segment links its parent and child to each other, or clears the parent's
            // child link if it was last, before it is destroyed.
            SM.dieChildCount++;
            if (child == null) {
                parent.child = null;
                Destroy(gameObject);
            }
            else {
                child.parent = parent;
                parent.child = child;
                parent = null;
                child = null;
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// A color already among the trail's gradient keys changes nothing. Otherwise the head takes
    /// the new color, and the old head color becomes the key at time 0. Existing keys shift to
    /// (i+1)/n, so three keys move to 1/3, 2/3 and 1. Alpha keys are kept.
    /// </summary>
    public void AddSelfColor(Color _color) {
        bool isHava = false;
        GradientColorKey[] gradientColorKeys = trailRenderer.colorGradient.colorKeys;
        for (int i = 0; i < gradientColorKeys.Length; i++) {

            if (gradientColorKeys[i].color == _color) {
                isHava = true;
                break;
            }
        }
        float cellLenth = 1f / gradientColorKeys.Length;
        if (!isHava) {
            Color old = head.color;
            head.color = _color;
            List<GradientColorKey> colorKeyList = new List<GradientColorKey>();
            Gradient grad = new Gradient();
            int index = 0;

            colorKeyList.Add(new GradientColorKey(old, 0));
            while (index < gradientColorKeys.Length) {
                colorKeyList.Add(new GradientColorKey(gradientColorKeys[index].color, (index + 1) * cellLenth));
                index++;
            }
            // A gradient holds at most eight color keys, so the key at the end of the trail is
            // dropped.
            if (colorKeyList.Count > 8)
                colorKeyList.RemoveAt(colorKeyList.Count - 1);
            grad.SetKeys(colorKeyList.ToArray(), trailRenderer.colorGradient.alphaKeys);
            trailRenderer.colorGradient = grad;
        }
    }
    /// <summary>
    /// Grows by 0.2 by default, and a negative step counts as a tail hit. SM.tailMaxWidth records
    /// the largest length reached. Dropping to 1 or below kills the segment: a length of 1.2 hit
    /// for -0.3 becomes 0.9 and dies.
    /// </summary>
    public void AddSelfLength(float _len = 0.2f) {
        w_Length += _len;
        if (w_Length > SM.tailMaxWidth)
            SM.tailMaxWidth = w_Length;
        if (w_Length <= 1) {
            SelfDie();
        }
        if (_len < 0)
            SM.tailKnockCount++;
    }

    /// <summary>
    /// Copies the cached path into 3D points, smooths it with GetCurvePoints, and moves the segment
    /// to the next point each frame, starting at index 1. When the path runs out, it notifies the
    /// AI controller if needed and starts PlusSelf.
    /// </summary>
    IEnumerator MoveToParent() {
        int parentPathIndex = 0;
        Vector3[] path = new Vector3[parentPath.Length];
        for (int i = 0; i < parentPath.Length; i++) {
            path[i] = parentPath[i];
        }
        path = MapController.GetCurvePoints(path, 2);

        //child逻辑
        while (parentPath != null) {
            if (++parentPathIndex < path.Length) {
                transform.position = (path[parentPathIndex]);

            }
            else
                parentPath = null;
            yield return null;
        }

        eatExperienceOver = true;
        if (isAIContro) {
            CardManager.Instance.MainC.aIPayerController.ThisSnakeDie(GetBestDir(false));
        }

        StartCoroutine("PlusSelf");
    }

    /// <summary>
    /// Scale grows by 0.5 per second, and width and length are lerped from 0.5 toward SM's trail
    /// values by the current scale. At full scale the segment snaps to one and line collision is
    /// switched on.
    /// </summary>
    IEnumerator PlusSelf() {
        while (transform.localScale.x < 1) {
            transform.localScale += new Vector3(Time.deltaTime / 2, Time.deltaTime / 2, 0);
            w_Width = Mathf.Lerp(0.5f, SM.trailWidth, transform.localScale.x);
            w_Length = Mathf.Lerp(0.5f, SM.trailLength, transform.localScale.x);
            MakeTrailLength();
            yield return null;
        }
        transform.localScale = Vector3.one;
        SM.lineCollison.On();
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (dieTag.Contains(collider.tag)) {
            SelfDie();
        }
    }

    /// <summary>
    /// For a living chain head, draws each of 72 directions red up to its hit point, or as a blue
    /// 100-unit ray when nothing is hit.
    /// </summary>
    private void OnDrawGizmosq() {
        if (parent == null && !isDied) {
            Vector3 forwardRayCW = Vector3.up;
            int mask = -1 & ~(1 << 8);
            float angle = 0.0875f;
            for (int i = 0; i < 72; i++) {
                forwardRayCW = new Vector3(
                            forwardRayCW.x * Mathf.Cos(angle) - forwardRayCW.y * Mathf.Sin(angle),
                            forwardRayCW.x * Mathf.Sin(angle) + forwardRayCW.y * Mathf.Cos(angle),
                            0).normalized;
                RaycastHit2D cast = Physics2D.CircleCast(transform.position + forwardRayCW, 1.1f, forwardRayCW, 100f, mask);
                if (cast) {
                    Gizmos.color = Color.red;
                    Gizmos.DrawLine(transform.position + forwardRayCW, cast.point);
                }
                else {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawRay(transform.position + forwardRayCW, forwardRayCW * 100);
                }
            }
        }
    }

    /// <summary>
    /// Sweeps 72 directions 0.0875 rad apart, about one full turn. It uses rays from the center
    /// when isLine is set, or circle casts of radius 1.06 starting one unit out. Hits are kept as
    /// points, and misses are kept as open directions.
    /// </summary>
    Vector3 GetBestDir(bool isLine = false) {
        Vector3 centerPoint = transform.position;
        List<Vector3> bestPath_line = new List<Vector3>();
        List<Vector3> bestPath_space = new List<Vector3>();
        Vector3 forwardRayCW = Vector3.up;
        Vector3 bestDir = Vector3.zero;
        int mask = -1 & ~(1 << 8);
        float angle = 0.0875f;
        for (int i = 0; i < 72; i++) {
            forwardRayCW = new Vector3(
                        forwardRayCW.x * Mathf.Cos(angle) - forwardRayCW.y * Mathf.Sin(angle),
                        forwardRayCW.x * Mathf.Sin(angle) + forwardRayCW.y * Mathf.Cos(angle),
                        0).normalized;
            RaycastHit2D cast;
            if (isLine)
                cast = Physics2D.Raycast(centerPoint, forwardRayCW, 100f, mask);
            else
                cast = Physics2D.CircleCast(centerPoint + forwardRayCW, 1.06f, forwardRayCW, 100f, mask);
            if (cast) {
                bestPath_line.Add(cast.point);
            }
            else {
                bestPath_space.Add((forwardRayCW).normalized);
            }
        }

        //获取和当前最大的方向差值

        Vector3 newDir = Vector3.zero;
        float maxDot = float.MinValue;
        for (int i = 0; i < bestPath_space.Count; i++) {
            float d = Vector2.Dot(bestPath_space[i].normalized, currDir);
            if (d > maxDot) {
                maxDot = d;
                newDir = bestPath_space[i];
            }
        }

        // The open direction closest to currDir wins unless none exists or it points backward. In
        // that case only hits at least 10 units away count: the farthest one sets the direction,
        // which the most aligned hit replaces once it is over 15 units away. If nothing qualifies,
        // the result is zero.
        if (bestPath_space.Count == 0 || Vector2.Dot(newDir, currDir) < 0) {
            float maxDis = float.MinValue;
            maxDot = float.MinValue;
            Vector3 tempV3 = Vector3.zero;
            for (int i = 0; i < bestPath_line.Count; i++) {
                float dis = Vector2.Distance(bestPath_line[i], transform.position);
                if (dis < 10f) {
                    continue;
                }
                if (dis > maxDis) {
                    maxDis = dis;
                    bestDir = (bestPath_line[i] - transform.position).normalized;
                }

                float d = Vector2.Dot((bestPath_line[i] - transform.position).normalized, currDir);
                if (d > maxDot) {
                    maxDot = d;
                    tempV3 = bestPath_line[i];
                }
                if (Vector2.Distance(tempV3, transform.position) > 15f) {
                    bestDir = (tempV3 - transform.position).normalized;
                }
            }
        }
        else {
            bestDir = newDir;
        }

        return bestDir;
    }

}
