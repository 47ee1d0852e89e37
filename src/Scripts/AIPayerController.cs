/*
 * Steers the top snake head each frame while its isAIContro flag is set: along the pencil line
 * from GetJinPencilLine when there is one, seeding each new line with the head's last and current
 * positions, or else straight along moveDir, or bestDir while moveDir is zero.
 * SnakeDontMove(false), a dead head or a waiting new head pause it.
 */
using UnityEngine;

/// <summary>
/// AI控制的蛇头：沿着绘制的线前进，没有线时沿方向前进
/// </summary>
public class AIPayerController : MonoBehaviour
{
    bool canMove = true;
    PencilLine currLine;
    PlayerController lastHead;
    bool waitChild;//后代正沿旧路前进
    Vector3 moveDir = Vector3.zero;
    Vector3 lastPosition;

    public void SnakeDontMove(bool isMove)
    {
        canMove = isMove;
    }

    /// <summary>
    /// 新的蛇头接替，沿最佳方向前进
    /// </summary>
    public void ThisSnakeDie(Vector3 bestDir)
    {
        moveDir = bestDir;
        waitChild = false;
    }

    void Update()
    {
        PlayerController head = CardManager.Instance.MainC.snakeManager.topHead;
        if (head != lastHead)
        {
            lastHead = head;
            // Set once per new head and cleared only by ThisSnakeDie or a later head, because
            // Update returns before it could change.
            waitChild = head.babyTime && !head.eatExperienceOver;
            lastPosition = head.transform.position;
        }
        if (!canMove || !head.isAIContro || head.isDied || waitChild)
        {
            return;
        }
        PencilLine line = CardManager.Instance.MainC.pencilManager.GetJinPencilLine();
        if (line)
        {
            if (line != currLine)
            {
                currLine = line;
                line.TopPoints(new Vector3[] { lastPosition, head.transform.position });
            }
            Vector3 point = line.PlayerGetPoint();
            if (point != Vector3.zero)
            {
                head.transform.position = point;
            }
        }
        else
        {
            Vector3 dir = moveDir != Vector3.zero ? moveDir : (Vector3)head.SM.bestDir;
            head.transform.position += dir.normalized * head.forwardPower * 0.1f * Time.deltaTime;
        }
        lastPosition = head.transform.position;
    }
}
