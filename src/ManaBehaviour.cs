/*
 * Copies the player's normalized mana into a slider every frame, and activates the slider object
 * only on the owning client.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class ManaBehaviour : NetworkBehaviour
{
    [SerializeField] private PlayerMovements _playerMovement;
    public Vector3 offset;
    public GameObject slider;
    public Slider _slider;

    void Start()
    {
        // For other players the slider object stays as set in the scene, although its value is
        // still updated.
        if (IsOwner)
        {
            slider.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        _slider.value = _playerMovement.GetManaNormalized();
    }
}
