/*
 * Tracks a respawn position. Each frame it checks a 0.1-radius circle at this object for colliders
 * on SPLayer and stores the position of the one found; when none overlap, it keeps the last stored
 * position.
 */
using Unity.Netcode;
using UnityEngine;

public class PlayerSpawnPoint :  MonoBehaviour
{
    public Vector3 _PlayerSpawnPoint;
    [SerializeField] PlayerCombat script;
    [SerializeField] private LayerMask SPLayer;
    [SerializeField] GameObject player;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        var currentSP = Physics2D.OverlapCircle(transform.position, .1f, SPLayer);
        if (currentSP == null) { return; }
        var currentSPPosition = currentSP.transform.position;
        if (currentSPPosition != _PlayerSpawnPoint) { _PlayerSpawnPoint = currentSPPosition; }
    }

    public void GotoSpawnPoint()
    {
        player.transform.position = _PlayerSpawnPoint;
        // Unlike Goto, this also calls the combat script's UnFreezePosition after moving the
        // player.
        script.UnFreezePosition();
    }

    public void Goto(Vector3 targetPosition)
    {
        player.transform.position = targetPosition;
    }




}
