using UnityEngine;

/// <summary>
/// The ball: launched upward, optionally on fire (the fire effect is child 0), and passes what it
/// meets to GameManager.
/// </summary>
public class BallScript : MonoBehaviour
{
    public bool isFireBall;
    [SerializeField] float speed = 6f;

    public void StartBall()
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(speed * 0.5f, speed);
    }

    public void SetFireBall(bool flag)
    {
        isFireBall = flag;
        transform.GetChild(0).gameObject.SetActive(flag);
    }

    /// <summary>
    /// Puts the fire effect just behind the ball, against its velocity.
    /// </summary>
    public void MoveFireBehindBall()
    {
        Vector3 back = GetComponent<Rigidbody2D>().velocity.normalized;
        transform.GetChild(0).position = transform.position - back * 0.3f;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        GameManager.Instance.BallCollider(col.gameObject);
    }

    // A fireball passes through bricks, which are triggers while it burns.
    void OnTriggerEnter2D(Collider2D col)
    {
        GameManager.Instance.BallCollider(col.gameObject);
    }
}
