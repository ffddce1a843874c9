/*
 * First-person look over Mirror. The client with authority attaches the main camera to this object
 * and turns mouse input into yaw and a clamped pitch each frame. It sends both through server
 * commands that rebroadcast them to the clients.
 */
using UnityEngine;
using Mirror;

public class mouseLook : NetworkBehaviour
{
    public float mouseSensitivity = 100f;

    public Transform camera;

    float xRotation = 0f;
    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        if (hasAuthority)
        {
            camera = Camera.main.gameObject.transform;
            camera.parent = transform;
            camera.position = transform.position;
            camera.rotation = transform.rotation;
        }

        }

    // Update is called once per frame
    [Client]
    void Update()
    {
      if (!hasAuthority)
            return;
        // Multiplying by deltaTime keeps the turn speed independent of frame rate.
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

        xRotation -= mouseY;
        // Keeps the pitch between straight up and straight down.
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        Quaternion tilt = Quaternion.Euler(xRotation, 0f, 0f);
        CmdTilt(tilt);
        Vector3 rot = Vector3.up * mouseX;
        CmdRotate(rot);

    }
    [Command]
    void CmdRotate(Vector3 rot)
    {
        RpcRot(rot);
    }
    [Command]
    void CmdTilt(Quaternion tilt)
    {
        RpcTilt(tilt);
    }
    [ClientRpc]
    void RpcRot(Vector3 rot)
    {
        transform.Rotate(rot);
    }
    [ClientRpc]
    void RpcTilt(Quaternion tilt)
    {
        // Pitch changes only the camera, and only on clients where one has been assigned.
        if(camera)
        {
          camera.localRotation = tilt;
        }
    }
}
