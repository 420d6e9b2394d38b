/*
 * A projectile that moves horizontally by speed in direction (+1 or -1) on every frame. It
 * deactivates itself when it becomes invisible or when it hits a collider carrying a
 * VehicleLifeBox. That box receives its damage value.
 */
using UnityEngine;

public class Proyectile : MonoBehaviour
{
    public float speed = 40.0f;
    public int direction = 1;
    public int damage = 1;

    Vector3 _shooterPosition;
    bool _shooting;
    Renderer _renderer;

    void Awake()
    {
        _renderer = GetComponentInChildren<Renderer>();
    }

    /// <summary>
    /// Flips the sprite by setting its x scale sign from the direction, so repeated shots with -1 keep
    /// it facing left.
    /// </summary>
    public void Shot(Vector3 positionShot, int directionShot)
    {
        _shooterPosition = positionShot;
        direction = directionShot;
        Transform mySprite = transform.Find("Sprite");
        mySprite.localScale = new Vector3(Mathf.Abs(mySprite.localScale.x) * direction, mySprite.localScale.y, mySprite.localScale.z);
    }

    void Update()
    {
        // Example: speed 40, a 0.02 s frame and direction -1 move it 0.8 units left.
        transform.position += new Vector3(speed * Time.deltaTime * direction, 0.0f, 0.0f);

        //Se ha ido de la pantalla
        if (!_renderer.isVisible)
        {
            Disable();
        }
    }

    void Disable()
    {
        gameObject.SetActive(false);
    }

    void OnBecameInvisible()
    {
        Disable();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        CheckImpact(col);
    }

    /// <summary>
    /// The stay callback repeats the check on each physics step while overlapping, not only on
    /// first contact.
    /// </summary>
    private void OnTriggerStay2D(Collider2D col)
    {
        CheckImpact(col);
    }

    void CheckImpact(Collider2D col)
    {
        // Colliders without a VehicleLifeBox are ignored and the projectile keeps flying.
        if (col.gameObject.GetComponent<VehicleLifeBox>() != null)
        {
            col.gameObject.GetComponent<VehicleLifeBox>().DamageReceived(damage);
            Disable();
        }
    }
}
