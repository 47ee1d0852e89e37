/*
 * Handles the room bar. Create and Join each take two clicks: the first selects the mode and the
 * second commits it, and Exit returns to join mode. The selected mode is held only in the buttons'
 * normal colours (white for the active button, gray for the other) and in which of roomIF and
 * roomDD is visible. Committing locks the room inputs and both mode buttons, enables Exit, and
 * turns on the chat and send-card controls. Exiting reverses all of that.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomSystem : MonoBehaviour {
    public InputField roomIF;//房间名
    public Dropdown roomDD;//房间名

    public InputField messIF;//聊天输入
    public Button CreateRoomBtn;//创建房间按钮
    public Button JoinRoomBtn;//加入房间按钮
    public Button exitRoomBtn;//退出房间按钮
    public Button sendCardBtn;//发送地图按钮
    public Button sendMessBtn;//发送聊天按钮

    public void OnClickCreateRoom() {
        // Commits only when the name field is showing and Create is the white button; otherwise
        // the press just switches to create mode. If Create is white but the field is hidden,
        // neither branch does anything.
        if (roomIF.gameObject.activeSelf && CreateRoomBtn.colors.normalColor == Color.white) {
            DoCreateRoom();
            roomDD.interactable = false;
            roomIF.interactable = false;
            JoinRoomBtn.interactable = false;
            CreateRoomBtn.interactable = false;
            exitRoomBtn.interactable = true;
        } else {
            if (CreateRoomBtn.colors.normalColor != Color.white) {
                // ColorBlock is a struct, so it is copied, changed and assigned back for the
                // change to take effect.
                ColorBlock cb_Create = CreateRoomBtn.colors;
                cb_Create.normalColor = Color.white;
                CreateRoomBtn.colors = cb_Create;

                ColorBlock cb_Join = JoinRoomBtn.colors;
                cb_Join.normalColor = Color.gray;
                JoinRoomBtn.colors = cb_Join;

                roomIF.gameObject.SetActive(true);
                roomDD.gameObject.SetActive(false);
            }
        }
    }

    public void OnClickJoinRoom() {
        // Mirrors OnClickCreateRoom, keyed on the dropdown being visible and the Join button being
        // white.
        if (roomDD.gameObject.activeSelf && JoinRoomBtn.colors.normalColor == Color.white) {
            DoJoinRoom();
            roomDD.interactable = false;
            roomIF.interactable = false;
            JoinRoomBtn.interactable = false;
            CreateRoomBtn.interactable = false;
            exitRoomBtn.interactable = true;
        } else {
            if (JoinRoomBtn.colors.normalColor != Color.white) {
                ColorBlock cb_Join = JoinRoomBtn.colors;
                cb_Join.normalColor = Color.white;
                JoinRoomBtn.colors = cb_Join;

                ColorBlock cb_Create = CreateRoomBtn.colors;
                cb_Create.normalColor = Color.gray;
                CreateRoomBtn.colors = cb_Create;

                roomIF.gameObject.SetActive(false);
                roomDD.gameObject.SetActive(true);
            }
        }
    }

    public void OnClickExitRoom() {
        DoExitRoom();

        // Exit always ends in join mode with the dropdown showing, whichever mode was used to
        // enter the room.
        ColorBlock cb_Join = JoinRoomBtn.colors;
        cb_Join.normalColor = Color.white;
        JoinRoomBtn.colors = cb_Join;

        ColorBlock cb_Create = CreateRoomBtn.colors;
        cb_Create.normalColor = Color.gray;
        CreateRoomBtn.colors = cb_Create;

        roomIF.gameObject.SetActive(false);
        roomDD.gameObject.SetActive(true);

        roomIF.interactable = true;
        roomDD.interactable = true;
        JoinRoomBtn.interactable = true;
        CreateRoomBtn.interactable = true;
        exitRoomBtn.interactable = false;
    }

    public void OnClickSendCard() {

    }

    public void OnClickSendMess() {

    }

    void DoExitRoom() {
        messIF.interactable = false;
        sendCardBtn.interactable = false;
        sendMessBtn.interactable = false;
    }

    void DoJoinRoom() {
        messIF.interactable = true;
        sendCardBtn.interactable = true;
        sendMessBtn.interactable = true;
    }

    void DoCreateRoom() {
        messIF.interactable = true;
        sendCardBtn.interactable = true;
        sendMessBtn.interactable = true;
    }

}
