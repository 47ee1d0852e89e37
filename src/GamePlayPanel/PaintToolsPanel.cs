/*
 * Drawing-tool panel: each toggle handler passes its state to the maze pencil manager, and turning
 * a tool on switches off the tools it conflicts with. Move and get-point modes save the line and
 * rubber toggle states into a shared history array when turned on and restore them when turned
 * off. The other controls set the camera's orthographic size and ask for a photo bean.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

public class PaintToolsPanel : MonoBehaviour
{
    public Transform minMap;
    public Toggle curveToggle;
    public Toggle straightToggle;
    public Toggle rubberToggle;
    public Toggle moveToggle;
    public Toggle fitToggle;
    public Toggle moveScreen;
    public Toggle getPoint;
    public Text mapPosition;
    public Slider screenSize;
    public Button beanBtn;
    public CinemachineVirtualCamera cameraChine;

    /// <summary>
    /// Slots 0 to 2 hold the curve, straight and rubber states; the last slot flags that a saved
    /// set is waiting to be restored.
    /// </summary>
    bool[] histroy = new bool[8];



    /// <summary>
    /// True when either line-drawing tool is active.
    /// </summary>
    public bool HavLineToggle
    {
        get
        {
            return curveToggle.isOn || straightToggle.isOn;
        }
    }

    public void PaintSetCurve()
    {
        CardManager.Instance.MazeC.pencilManager.SetCurveLine(curveToggle.isOn);
        if (curveToggle.isOn)
        {
            rubberToggle.isOn = straightToggle.isOn = moveToggle.isOn = moveScreen.isOn = false;
        }
    }

    public void PaintSetStraight()
    {
        CardManager.Instance.MazeC.pencilManager.SetStraightLine(straightToggle.isOn);
        if (straightToggle.isOn)
        {
            rubberToggle.isOn = curveToggle.isOn = moveToggle.isOn = moveScreen.isOn = false;
        }
    }
    public void PaintSetRubber()
    {
        CardManager.Instance.MazeC.pencilManager.SetRubberLine(rubberToggle.isOn);
        if (rubberToggle.isOn)
        {
            moveScreen.isOn = straightToggle.isOn = curveToggle.isOn = moveToggle.isOn = false;
        }
    }

    public void PaintSetMove()
    {
        CardManager.Instance.MazeC.pencilManager.SetMoveLine(moveToggle.isOn);

        if (moveToggle.isOn)
        {
            // The tool states are recorded before they are cleared so that turning move off can
            // bring them back.
            histroy[histroy.Length - 1] = true;
            histroy[0] = curveToggle.isOn;
            histroy[1] = straightToggle.isOn;
            histroy[2] = rubberToggle.isOn;


            rubberToggle.isOn = straightToggle.isOn = curveToggle.isOn = moveScreen.isOn = false;
        }
        else if (histroy[histroy.Length - 1])
        {
            histroy[histroy.Length - 1] = false;
            curveToggle.isOn = histroy[0];
            straightToggle.isOn = histroy[1];
            rubberToggle.isOn = histroy[2];
        }
    }
    public void PaintSetFit()
    {
        CardManager.Instance.MazeC.pencilManager.SetFitLine(fitToggle.isOn);
    }
    public void PaintSetMoveScreen()
    {
        CardManager.Instance.MazeC.pencilManager.SetMoveScreen(moveScreen.isOn);
        // The bean button can be used only while screen moving is on.
        beanBtn.interactable = moveScreen.isOn;
        if (moveScreen.isOn)
        {
            rubberToggle.isOn = straightToggle.isOn = curveToggle.isOn = moveToggle.isOn = false;
        }
    }
    public void PaintSetGetPoint()
    {
        CardManager.Instance.MazeC.pencilManager.SetGetPoint(getPoint.isOn);
        // Get-point needs a line tool, so if neither line toggle is on, curve is forced on and
        // gets recorded before everything is cleared.
        if (getPoint.isOn && (!straightToggle.isOn && !curveToggle.isOn))
        {
            curveToggle.isOn = true;
        }
        if (getPoint.isOn)
        {
            histroy[histroy.Length - 1] = true;
            histroy[0] = curveToggle.isOn;
            histroy[1] = straightToggle.isOn;

            // Unlike move, rubber is not saved here, so it stays off after get-point ends.
            curveToggle.isOn = moveScreen.isOn = moveToggle.isOn = rubberToggle.isOn = straightToggle.isOn = false;
        }
        else if (histroy[histroy.Length - 1])
        {
            histroy[histroy.Length - 1] = false;
            curveToggle.isOn = histroy[0];
            straightToggle.isOn = histroy[1];
        }
    }

    public void PaintSetScreenSize()
    {

        cameraChine.m_Lens.OrthographicSize = screenSize.value;
    }


    public void PaintSetBean()
    {
        CardManager.Instance.MazeC.PCM.GreatePhotoBean(true);
    }
}
