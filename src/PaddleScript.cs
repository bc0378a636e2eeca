/*
 * Resizes the paddle to one, one and a half or two times the width it had at Awake, keeping y and
 * z, and reports each contact to GameManager's PaddleCollider.
 */
using UnityEngine;

/// <summary>
/// The paddle: its three widths, and what it meets is passed to GameManager.
/// </summary>
public class PaddleScript : MonoBehaviour
{
    float _regularWidth;

    void Awake()
    {
        _regularWidth = transform.localScale.x;
    }

    public void PaddleRegular()
    {
        SetWidth(1f);
    }

    public void PaddleLarge()
    {
        SetWidth(1.5f);
    }

    public void PaddleExtraLarge()
    {
        SetWidth(2f);
    }

    void SetWidth(float factor)
    {
        Vector3 scale = transform.localScale;
        // Scales from the saved width, not the current one, so calling PaddleLarge twice still
        // gives 1.5, not 2.25.
        transform.localScale = new Vector3(_regularWidth * factor, scale.y, scale.z);
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        GameManager.Instance.PaddleCollider(col.gameObject);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        GameManager.Instance.PaddleCollider(col.gameObject);
    }
}
