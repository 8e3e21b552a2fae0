using UnityEngine;

[System.Serializable]
public class ExternalControlExampleJS : MonoBehaviour {

    [SerializeField]
    GameObject patha;
    [SerializeField]
    GameObject pathb;
    GameObject usePath;

    public void Start() {
        if (patha == null) return;

        //default to the first path when we start
        usePath = patha;
    }

    public void OnGUI() {
        //if the path hasn't been chosen yet, exit
        if (usePath == null) return;

        //Send relevant messages to the path, depending on which button we are pushing
        if (GUILayout.Button("START")) {
            usePath.SendMessage("Play");
        }

        if (GUILayout.Button("PAUSE")) {
            usePath.SendMessage("Pause");
        }

        if (GUILayout.Button("STOP")) {
            usePath.SendMessage("Stop");
        }

        if (GUILayout.Button("PLAY FROM HALFWAY")) {
            usePath.SendMessage("Seek", 0.5f);
            usePath.SendMessage("Play");
        }

        if (GUILayout.Button("SWITCH")) {
            usePath.SendMessage("Stop");

            if (usePath == patha) usePath = pathb;
            else usePath = patha;

            usePath.SendMessage("Play");
        }
    }
}
