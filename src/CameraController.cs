/*
 * Pans the camera with WASD or by holding the mouse near a screen edge, and zooms with the scroll
 * wheel, clamping the position to inspector limits each frame.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    //tweakable variables
    [Header("Camera speeds and sensitivities")]
    [Range(10, 20)]
    public int cameraSpeed;
    [Range(5, 15)]
    public int zoomSpeed;
    [Range(10, 50)]
    public int borderMoveSensitivity;

    //tweakable variables
    [Header("Clamping Limits")]
    [Range(5, 15)]
    public int minimumHeight;
    [Range(15, 25)]
    public int maximumHeight;
    public int minimumX;
    public int maximumX;
    public int minimumZ;
    public int maximumZ;

    void Update()
    {
        //keybased camera movements
        Vector3 position = transform.position;

        // borderMoveSensitivity is the edge band in pixels; pressing opposite keys cancels out,
        // since both apply.
        if (Input.GetKey("w") || Input.mousePosition.y > Screen.height - borderMoveSensitivity)
        {
            position.z += cameraSpeed * Time.deltaTime;
        }

        if (Input.GetKey("s") || Input.mousePosition.y < borderMoveSensitivity)
        {
            position.z -= cameraSpeed * Time.deltaTime; 
        }

        if (Input.GetKey("a") || Input.mousePosition.x < borderMoveSensitivity)
        {
            position.x -= cameraSpeed * Time.deltaTime;
        }

        if(Input.GetKey("d") || Input.mousePosition.x > Screen.width - borderMoveSensitivity)
        {
            position.x += cameraSpeed * Time.deltaTime;
        }

        float scrollDelta = Input.GetAxis("Mouse ScrollWheel") * 100;
        // Scrolling forward lowers the camera: a scroll of 0.1 becomes 10, and with zoomSpeed 10
        // at 0.016 seconds per frame the height drops 1.6 units.
        position.y -= scrollDelta * zoomSpeed * Time.deltaTime;

        // Clamping after all moves keeps the camera inside the bounds whatever the speeds.
        position.y = Mathf.Clamp(position.y, minimumHeight, maximumHeight);
        position.x = Mathf.Clamp(position.x, minimumX, maximumX);
        position.z = Mathf.Clamp(position.z, minimumZ, maximumZ);

        transform.position = position;
    }
    
}
