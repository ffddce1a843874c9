/*
 * Moves a networked first-person character with walking, speed pads, jumping and wall running.
 * Each frame on the owning client, Update checks the ground and pads, eases the speed modifier
 * back to default, looks for walls, may start a wall run or jump, then sums one frame's
 * displacement and sends it through CmdMove. The server relays it with RpcMove so every client
 * applies the same controller.Move. Vertical speed, wallRunTimer, lastWall and lastWallDir carry
 * state between frames and between StartWallRun, StopWallRun and Update.
 */
using UnityEngine;
using Mirror;

public class playerMovement : NetworkBehaviour
{
    public CharacterController controller;
    public Transform camera;

    public float moveSpeed = 12f;
    public float moveModifier = 1f;
    public float moveModifierMax = 2f;
    public float moveModifierDef = 1f;
    public float moveModifierMin = .5f;
    public float gravity = -9.81f;
    public float jumpHeight = 1.5f;
    Vector3 velocity;

    public Transform groundCheck;
    public float groundDistance = .4f;
    public LayerMask groundMask;
    public LayerMask jumpPadMask;
    public LayerMask slowPadMask;
    bool isGrounded;

    public LayerMask wallMask;
    bool isWallRight;
    bool isWallLeft;

    bool isWallRunning;
    public float wallRunGravity = -3f;

    public float maxWallRunCameraTilt;
    public float wallRunCameraTilt;

    public Transform orientation;

    public float wallRunTimerMax = 2f;
    /// <summary>
    /// Cooldown in seconds: set to wallRunTimerMax when a run ends, counted down while not wall
    /// running, cleared on landing; StartWallRun refuses the same wall until it is zero.
    /// </summary>
    public float wallRunTimer;

    GameObject lastWall;
    Vector3 lastWallDir;

    // Update is called once per frame
    [Client] private void Update() 
    {
        if (!NetworkClient.active) {
            return;
        }
        Vector3 movedistance = new Vector3();
        // Only the owning client reads input and sends movement; other copies move only through
        // RpcMove.
        if (!hasAuthority) {
            return;
        }
        Debug.Log("We have auth");
        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);
        // A slow pad sets the minimum modifier, and a jump pad sets the maximum only when no slow
        // pad overlaps, so slow pads win.
        if (Physics.OverlapSphere(groundCheck.position, groundDistance, slowPadMask).Length != 0)
        {
            moveModifier = moveModifierMin;

        }
        else
        {
            if (
                    Physics.OverlapSphere(groundCheck.position, groundDistance, jumpPadMask).Length != 0)
            {
                moveModifier = moveModifierMax;
            }

        }
        
        if (isGrounded)
        {
            wallRunTimer = 0;
            StopWallRun();
        }
        // While grounded, downward speed is held at -2 instead of growing with gravity every
        // frame.
        if (isGrounded && velocity.y < 0)
        {
            velocity.y = -2f;
        }

        // The modifier returns to the default at 0.5 per second and is clamped there, e.g. from 2
        // to 1 takes two seconds, from 0.5 to 1 one second.
        if(moveModifier != moveModifierDef)
        {
            if (moveModifier > moveModifierDef)
            {
                moveModifier -= .5f * Time.deltaTime;
                if (moveModifier < moveModifierDef)
                {
                    moveModifier = moveModifierDef;
                }

            }
            else if (moveModifier < moveModifierDef)
            {
                moveModifier += .5f * Time.deltaTime;
                if (moveModifier > moveModifierDef)
                {
                    moveModifier = moveModifierDef;
                }
            }
        }
    // WallRunInput reads the flags CheckForWall sets, and Jump must see the resulting
    // isWallRunning.
    CheckForWall();
    WallRunInput();
        Jump();
        if (!isWallRunning)
        {
            
            float x = Input.GetAxis("Horizontal");
            float z = Input.GetAxis("Vertical");

            Vector3 move = transform.right * x + transform.forward * z;

            velocity.y += gravity * Time.deltaTime;

            movedistance += move * moveSpeed * moveModifier * Time.deltaTime;
            movedistance += velocity * Time.deltaTime;
            // The cooldown is clamped so it ends at exactly zero, the value StartWallRun tests.
            if(wallRunTimer > 0)
            {
                wallRunTimer -= Time.deltaTime;
            }
                if (wallRunTimer < 0)
            {
                wallRunTimer = 0;
            }

        }
        else
        {
            Vector3 wall = GetClosestWall();
            // Horizontal perpendiculars to the wall direction: for a wall at (1,0,0), left is
            // (0,0,1) and right is (0,0,-1).
            Vector3 left = new Vector3(-wall.z, wall.y, wall.x);
            Vector3 right = new Vector3(wall.z, wall.y, -wall.x);
            Vector3 wallRunDir = new Vector3(0, 0, 0);
            
            // A distance below 1.15 between unit vectors means the facing is within about 70
            // degrees of that side; if neither matches, the side nearer last frame's run direction
            // is kept.
            if (Vector3.Distance(left,orientation.forward) < 1.15f)
            {
                wallRunDir = left;
            }
            else
            {
                if (Vector3.Distance(right, orientation.forward) < 1.15f)
                {
                    wallRunDir = right;
                }
                else
                {
                    if (Vector3.Distance(left, lastWallDir) < Vector3.Distance(right, lastWallDir))
                    {
                        wallRunDir = left;
                    }
                    else
                    {
                        wallRunDir = right;
                    }
                }
            }
            velocity.y += wallRunGravity * Time.deltaTime;
            movedistance += wallRunDir * moveSpeed * moveModifier * Time.deltaTime;
            movedistance += velocity * Time.deltaTime;
            //move towards wall
            movedistance += wall * ((moveSpeed * moveModifier) / 2) * Time.deltaTime;
            lastWallDir = wallRunDir;
        }
        // The frame's displacement is sent once; even the owner moves only when RpcMove comes
        // back.
        CmdMove(movedistance);
    }
      [Command]
    private void CmdMove(Vector3 move) 
    {
        RpcMove(move);
    }

    [ClientRpc]
    private void RpcMove(Vector3 move)
    {
        controller.Move(move);
    }

    void Jump()
{
        if (Input.GetButtonDown("Jump") && isGrounded && !isWallRunning)
        {
            // Launch speed for the jump height, sqrt(h * -2 * g): with 1.5 and -9.81 it is about
            // 5.42.
            velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity);
        }
        
        if (Input.GetButtonDown("Jump") && isWallRunning)
        {
            velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity);
            Vector3 momentum = new Vector3(0, 0, 0);
            // The push away from the wall goes out as its own CmdMove, sized like one frame of
            // walking.
            if (isWallRight)
            {
                momentum = -orientation.right;
                
            }
            else if (isWallLeft)
            {
                momentum = orientation.right;
                
            }
            CmdMove(momentum * moveSpeed * moveModifier * Time.deltaTime);
            StopWallRun();

        }
    }
    void WallRunInput()
    {
        // A run starts only in the air, with horizontal input pointing toward a detected wall.
        if (!isGrounded)
        {
            if (Input.GetAxis("Horizontal") > 0 && isWallRight)
            {
                if (!isWallRunning)
                {
                    StartWallRun();
                }

            }
            if (Input.GetAxis("Horizontal") < 0 && isWallLeft )
            {
                if (!isWallRunning)
                {
                    StartWallRun();
                }

            }
        }
    }
    void StartWallRun()
    {
        lastWallDir = orientation.forward;
        // Uses the first wall collider within 1 unit; the same wall can be run again only after
        // the cooldown, a different one at once.
        GameObject wall = Physics.OverlapSphere(transform.position, 1f, wallMask)[0].gameObject;
        if (lastWall == wall)
        {
            if (wallRunTimer != 0)
            {
                return;
            }
        }
        else
        {
            lastWall = wall;
        }
        Debug.Log("WE ARE FUCKIGN HERE");
        isWallRunning = true;
    }
    void StopWallRun()
    {
        // Only an ending run starts the cooldown, so repeated calls leave the timer alone.
        if (isWallRunning)
        {
            wallRunTimer = wallRunTimerMax;
        }
        isWallRunning = false;
    }
    void CheckForWall()
    {
        // Each side casts three 1-unit rays: straight out, and diagonally forward and back.
        isWallLeft = Physics.Raycast(transform.position, -orientation.right, 1f, wallMask) || Physics.Raycast(transform.position, -orientation.right + orientation.forward, 1f, wallMask) || Physics.Raycast(transform.position, -orientation.right + -orientation.forward, 1f, wallMask);
        isWallRight = Physics.Raycast(transform.position, orientation.right, 1f, wallMask) || Physics.Raycast(transform.position, orientation.right + orientation.forward, 1f, wallMask) || Physics.Raycast(transform.position, orientation.right + -orientation.forward, 1f, wallMask);
        if (!isWallRight && !isWallLeft)
        {
            StopWallRun();
        }
        

    }
    

    Vector3 GetClosestWall()
    {
        // Casts 60 rays 6 degrees apart around the full circle and keeps the direction of the
        // nearest hit; 100 exceeds the 1-unit ray length so any hit replaces it, and with no hit
        // the zero vector is returned.
        float theta = 0;
        float mindis = 100;
        Vector3 closest = new Vector3();
        for(int i = 0; i < 60; i++)
        {
            float x = Mathf.Sin(theta);
            float z = Mathf.Cos(theta);
            theta = theta + Mathf.Deg2Rad * 6;
            Vector3 dir = new Vector3(x, 0, z);
            RaycastHit hit;
            if (Physics.Raycast(transform.position, dir, out hit, 1f, wallMask))
            {
                if(hit.distance < mindis)
                {
                    mindis = hit.distance;
                    closest = dir;
                }
            }
        }
        if (mindis != 100)
        {
            Debug.DrawLine(transform.position, closest + transform.position, Color.red, 0.5f, true);
        }
        return closest;
    }

}
