/*
 * Lets the player drop through a platform tagged OneWayPlatform. The collision callbacks remember
 * which such platform is currently touched, and pressing the OneWayPlatform action while touching
 * one turns off collision between the player's box and that platform for 0.25 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerOneWayPlatform : MonoBehaviour
{
    private GameObject currentOneWayPlatform;

    [SerializeField] private BoxCollider2D playerCollider;

    private PlayerActionsControls _playerActionsControls;

    void Awake()
    {
        _playerActionsControls = new PlayerActionsControls();
    }

    void OnEnable()
    {
        _playerActionsControls.Enable();
    }

    void OnDisable()
    {
        _playerActionsControls.Disable();
    }

    void Update()
    {

        if (_playerActionsControls.Land.OneWayPlatform.WasPressedThisFrame() && currentOneWayPlatform != null)
        {
            StartCoroutine(DisableCollision());
        }


    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("OneWayPlatform"))
        {
            currentOneWayPlatform = collision.gameObject;
        }
    }
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("OneWayPlatform"))
        {
            currentOneWayPlatform = null;
        }
    }

    private IEnumerator DisableCollision()
    {
        // The collider is captured before the wait, so collision is restored on that same platform
        // even if currentOneWayPlatform changes or is cleared on exit in the meantime.
        BoxCollider2D platformCollider = currentOneWayPlatform.GetComponent<BoxCollider2D>();
        Physics2D.IgnoreCollision(playerCollider, platformCollider);
        yield return new WaitForSeconds(0.25f);
        Physics2D.IgnoreCollision(playerCollider, platformCollider, false);
    }
}
