/*
 * Handles a bullet striking this collider by measuring distance and direction from the main
 * camera, applying fixed damage through a DamageManager, reporting this object's tag to the
 * GamePlayController and playing hit audio.
 */
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]


public class Hit_Head : AS_BulletHiter
{
    public DamageManager _damageManager;
    public TrainEnemyBehaviour damageManager;
    public int DamageHitValue = 10;     // apply damage on hit

    
// Use this for initialization
    void Start()
    {
        if (_damageManager == null)
        {
            // Falls back to the DamageManager on RootObject when none was assigned.
            _damageManager = RootObject.GetComponent<DamageManager>();
        }
    }


    public override void OnHit(RaycastHit hit, AS_Bullet bullet)
    {
        bullet.pointShoot = Camera.main.transform.position;
        float distance = Vector3.Distance(bullet.pointShoot, hit.point);
        // Unnormalized, pointing from the hit back toward the camera.
        Vector3 direction = bullet.pointShoot - hit.point;

        if (_damageManager)
        {
            _damageManager.ApplyDamage(DamageHitValue, distance, direction);
            GamePlayController g = (GamePlayController)FindObjectOfType(typeof(GamePlayController));
            g.getHitPoint(gameObject.tag);
        }


        AddAudio(hit.point);

        // Base hit handling runs only once this hit has dropped hp to zero or below.
        if (_damageManager != null && _damageManager.hp <= 0)
        {
            base.OnHit(hit, bullet);
        }
    }

}
