/*
 * Scales a quad that is a child of a camera so it covers the camera's whole view at the quad's
 * local distance. The quad is resized each time the device orientation changes.
 */
using UnityEngine;

public class FullscreenEffectQuad : MonoBehaviour
{
    Camera m_camera;
    Transform m_camTransform;

    void Start()
    {
        m_camera = transform.parent.GetComponent<Camera>();
        m_camTransform = m_camera.transform;
        Game.Instance.deviceOrientationInfo.RegisterOnOrientationChangeEventListener(UpdateQuad, true);
    }

    void UpdateQuad(bool isLandscape)
    {
        float halfFOV = m_camera.fieldOfView * .5f * Mathf.Deg2Rad;
        // This gives the half height of the view at distance z: a 60° FOV at z 10 gives
        // tan(30°)·10 ≈ 5.77.
        float height = Mathf.Tan(halfFOV) * transform.localPosition.z;
        float width = height;

        float maxScreenWidth;
        float minScreenWidth;
        if (Screen.width > Screen.height)
        {
            maxScreenWidth = Screen.width;
            minScreenWidth = Screen.height;
        }
        else
        {
            maxScreenWidth = Screen.height;
            minScreenWidth = Screen.width;
        }

        if (isLandscape)
        {
            // The width uses the ratio of the longer to the shorter screen side, whichever way
            // Screen currently reports them.
            width *= maxScreenWidth / minScreenWidth;
        }
        else
        {
            width *= minScreenWidth / maxScreenWidth;
        }

        // Doubling turns half extents into full ones, and the extra 0.1 leaves a small margin
        // beyond the view edges.
        transform.localScale = new Vector3(width * 2.1f, height * 2.1f, 1);
    }
}
