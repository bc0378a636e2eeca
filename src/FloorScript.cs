using UnityEngine;

/// <summary>
/// The floor below the paddle: what reaches it is passed to GameManager.
/// </summary>
public class FloorScript : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D col)
    {
        GameManager.Instance.FloorCollider(col.gameObject);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        GameManager.Instance.FloorCollider(col.gameObject);
    }
}
