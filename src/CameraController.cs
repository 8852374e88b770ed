/*
 * Per-player camera rig. Only the owning client keeps its camera holder active, and other players'
 * sprites are drawn at 40% alpha. In the parallax scene, the camera eases toward the room the
 * player stands in.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraController : NetworkBehaviour
{
    public Vector3 offset;
    public GameObject cameraHolder;
    public GameObject ownerPoint;
    public SpriteRenderer playerSprite;

    private Collider2D ActiveRoomCollider;

    [SerializeField]
    private LayerMask roomLayer;
    public float transitionSpeed = 1;

    private Vector3 _lastPosition = Vector3.zero;

    void Start()
    {
        if (IsOwner)
        {
            cameraHolder.SetActive(true);
            ownerPoint.SetActive(true);
            return;
        }
        playerSprite.color = new Color(playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 0.4f);
    }

    void Update()
    {
        if (!IsOwner)
        {
            cameraHolder.SetActive(false);
        }
        var scene = SceneManager.GetActiveScene().name;
        if (scene != "DemoBackGroundParallax") return;
        // Restoring _lastPosition each frame keeps the camera where it was when no room is
        // overlapped.
        cameraHolder.transform.position = _lastPosition;
        ActiveRoomCollider = Physics2D.OverlapCircle(transform.position, 1, roomLayer);
        if (ActiveRoomCollider != null) 
        {
            var targetPosition = ActiveRoomCollider.CompareTag("BossRoom")
                ? ActiveRoomCollider.transform.position + new Vector3(0, 0, -15)
                : ActiveRoomCollider.transform.position + offset;

            // Each frame the camera moves a transitionSpeed·deltaTime fraction of the remaining
            // gap, for example 2% at speed 1 and 0.02 s, which gives an exponential ease-in.
            cameraHolder.transform.position += transitionSpeed * Time.deltaTime *
                                               (targetPosition - cameraHolder.transform.position);
            _lastPosition = cameraHolder.transform.position;
        }
    }
}
