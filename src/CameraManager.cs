/*
 * Moves the camera sideways. In Free mode it follows a drag of the first touch and coasts after
 * release, then clamps to the border entry matching cameraLocation. In FocusX mode it eases toward
 * a fixed x or a tracked transform, and in Items mode it eases down to y -3.5. Nothing moves in
 * timelapse mode, and the Locked and Panning modes have no case, so the camera holds still in
 * them.
 */
using BrunoMikoski.TextJuicer;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraManager : MonoBehaviour {

    public bool NoScroll = false;

    private Vector3 mousePos;
    private Vector2 touchDeltaPosition;
    private bool dragging, dragLock;
    private float panSpeed = 0.01f;

    public float iosPanSpeed = 0.005f;
    public float androidPanSpeed = 0.002f;

    public Camera thisCam;

    //App start
    private void Start() {
        // Only this value is used for dragging; at 0.002, a 100 pixel touch delta moves the camera
        // 0.2 world units in a frame.
        panSpeed = androidPanSpeed;

    }

    // Update is called once per frame
    private void Update() {
        if(GameManager.instance.timelapseMode)
        {
            return;
        }

        if(UIController.instance.UIActive() || UIController.instance.blackOut)
        {
            // Open UI or a blackout stops input and zeroes the delta, which also cancels any
            // coasting.
            NoScroll = true;
            touchDeltaPosition = Vector2.zero;
        }
        else
        {
            NoScroll = false;
        }

        switch (camMode)
        {
            case CamMode.Free:
                trackedT = null;

                if (!NoScroll)
                    {
                    //Track first touch
                    if (Input.touchCount > 0)
                    {
                        if (Input.GetTouch(0).phase == TouchPhase.Began)
                        {
                            // A touch that starts on a UI element sets dragLock, so that whole
                            // touch never pans the camera.
                            if ( EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) )
                            {
                                dragLock = true;
                                dragging = false;
                            }
                            else {
                                UIController.instance.ToggleMenu(true);
                                mousePos = Input.mousePosition;
                                dragging = false;
                                dragLock = false;
                            }
                        }
                        else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
                        {
                            if (!dragLock)
                            {
                                // Input.mousePosition follows the first touch on mobile. Because
                                // mousePos only eases toward the finger, this delta is the
                                // distance it still lags behind and acts like a drag speed; more
                                // than 5 pixels counts as a drag.
                                touchDeltaPosition = (Vector2)Input.mousePosition - (Vector2)mousePos;
                                if (touchDeltaPosition.magnitude > 5f)
                                {
                                    dragging = true;
                                }
                                mousePos = Vector2.Lerp(mousePos, Input.mousePosition, Time.deltaTime * 15f);
                            }
                        }
                    }
                    else if (!dragLock)
                    {
                        // With no touch, the delta decays toward zero while dragging stays true
                        // until the next touch begins, so the camera coasts to a stop.
                        touchDeltaPosition = Vector2.Lerp(touchDeltaPosition, Vector2.zero, Time.deltaTime * 15f);
                    }
                }

                if (dragging)
                {
                    transform.Translate(-touchDeltaPosition.x * panSpeed, 0, 0);
                }

                if(!UIController.instance.blackOut)
                {
                    LocationCheck();
                }
                break;

            case CamMode.FocusX:
                if (trackedT)
                {
                    // With a tracked transform the target x is refreshed each frame; otherwise the
                    // last value from Focus is kept.
                    focusedX = trackedT.position.x;
                }
                // Closes 5 × deltaTime of the gap per frame, roughly 8% at 60 frames per second,
                // so the camera eases in.
                transform.position = Vector3.Lerp(transform.position, new Vector3(focusedX, transform.position.y, transform.position.z), Time.deltaTime * 5f);
                break;

            case CamMode.Items:
                transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, -3.5f, transform.position.z), Time.deltaTime * 5f);
                break;

        }

        
    }

    public void Focus(float _x) {
        focusedX = _x;
        camMode = CamMode.FocusX;
    }

    public void Track(Transform t) {
        trackedT = t;
        focusedX = t.position.x;
        camMode = CamMode.FocusX;
    }

    public void FreeCam() {
        camMode = CamMode.Free;
    }

    public void FindTsuki()
    {
        if (GameManager.instance.timelapseMode)
        {
            return;
        }

        cameraLocation = GameManager.instance.GetCurrentActivity().location;

        GameObject tsuki = GameObject.FindWithTag("Tsuki");
        // Needs an object tagged Tsuki in the scene; FindWithTag returns null otherwise, and this
        // line throws.
        transform.position = new Vector3(tsuki.transform.position.x, 0f , -10f); 

        LocationCheck();

    }

    public enum CamMode
    {
        Free,
        FocusX,
        Locked,
        Items,
        Panning
    }

    [Serializable]
    public struct LocationBorders
    {
        public GameManager.SubLocation subLocation;
        public float minX;
        public float maxX;
        public bool fixedPosition;
    }

    public LocationBorders[] borders;

    public GameManager.SubLocation cameraLocation;

    public Transform trackedT;
    public float focusedX;
    public CamMode camMode;

    public bool LocationCheck()
    {
        // The first entry matching cameraLocation wins; with no match the method throws rather
        // than leaving the camera unclamped.
        for (int i = 0; i < borders.Length; i++)
        {
            if (cameraLocation == borders[i].subLocation)
            {
                return BorderCheck(borders[i]);
            }
        }

        throw new Exception("no borders defined or activity location doesnt exist");

    }

    public bool BorderCheck(LocationBorders border)
    {
        return BorderCheck(border.minX, border.maxX, border.fixedPosition);
    }

    public bool BorderCheck(float min, float max, bool fixedPosition = false)
    {
        // Half the visible world width, measured between the screen's bottom corners. Example: a
        // view 10 units wide gives 5, so with minX -20 a camera at x -17 shows down to -22 and is
        // moved to -15. The method returns true whenever it moves the camera.
        float camOffset = Vector2.Distance(thisCam.ScreenToWorldPoint(new Vector2(0, 0)), thisCam.ScreenToWorldPoint(new Vector2(Screen.width, 0)))*0.5f;

        if (fixedPosition)
        {
            transform.position = new Vector3(min, transform.position.y, transform.position.z);
            touchDeltaPosition = Vector2.zero;
            return true;
        }
        else if (transform.position.x - camOffset < min)
        {
            transform.position = new Vector3(min + camOffset, transform.position.y, transform.position.z);
            touchDeltaPosition = Vector2.zero;
            return true;
        }
        else if (transform.position.x + camOffset > max)
        {
            transform.position = new Vector3(max - camOffset, transform.position.y, transform.position.z);
            touchDeltaPosition = Vector2.zero;
            return true;
        }

        return false;
    }
}
