/*
 * Shows the minimap camera object only while the owning player holds the minimap input. Pressing
 * the input activates the object and releasing it deactivates it. The input action set is created
 * in Awake and is enabled and disabled together with the component.
 */
using Unity.Netcode;
using UnityEngine;

public class MapCamera : NetworkBehaviour
{
    public GameObject mapcamera;
    private PlayerActionsControls _playerActionsControls;


    private void Awake()
    {
        _playerActionsControls = new PlayerActionsControls();
    }

    private void OnEnable()
    {
        _playerActionsControls.Enable();
    }

    private void OnDisable()
    {
        _playerActionsControls.Disable();
    }


    void Start()
    {
     
    }

    void Update()
    {
        // The ownership checks mean that only the local player's instance reacts to the key, so
        // one press does not toggle the map on every player object.
        if (IsOwner)
        {
            if (_playerActionsControls.Land.Minimap.WasPressedThisFrame())
            {
                mapcamera.SetActive(true);
            }
        }

        if (IsOwner)
        {
            if (_playerActionsControls.Land.Minimap.WasReleasedThisFrame())
            {
                mapcamera.SetActive(false);
            }
        }
    }
}
