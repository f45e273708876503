/*
 * Tracks an enemy's hit points and a health bar that turns toward the player. On death it either
 * spawns a ragdoll or, for Hijacking enemies, hands off to helicopter or civilian-escape logic. It
 * then sends EnemyDown upward, destroys itself and its parent, and awards score through
 * GamePlayController. Hijacking enemies have no health bar.
 */
using UnityEngine;
using UnityEngine.UI;
public class DamageManager : MonoBehaviour
{

public int hp = 100;
public GameObject[] deadbody;
public AudioClip[] hitsound;
public int Score = 10;
float distancedamage;
public Image HealthBar;
float val;
public int cashReward;
int initialHealth = 100;
TrainEnemyBehaviour trainEnemyBehaviour;

GameObject Player;

// Use this for initialization
void Start ()
{
// The starting hp becomes the denominator for the bar's fill ratio.
initialHealth = hp;
trainEnemyBehaviour = GetComponent<TrainEnemyBehaviour>();

if(trainEnemyBehaviour !=null)
{
    if(trainEnemyBehaviour.EnemyType != TrainEnemyBehaviour.Type.Hijacking)
    {
         // The bar is the first child of the third child; Hijacking enemies skip this.
         HealthBar = transform.gameObject.transform.GetChild(2).transform.GetChild(0).GetComponent<Image>();
    }
}

Player = GameObject.FindGameObjectWithTag("Player");
}

void Update ()
{
}

void LateUpdate()
{
if(Player == null)
{
// The lookup repeats every frame until a Player-tagged object exists.
Player = GameObject.FindGameObjectWithTag("Player");
}

if(Player != null)
{
    if(trainEnemyBehaviour != null && trainEnemyBehaviour.EnemyType != TrainEnemyBehaviour.Type.Hijacking)
    {
        HealthBar.transform.parent.transform.LookAt(Player.transform);
    }

}

}

/// <summary>
/// This overload only lowers hp: no death, hit animation or bar update.
/// </summary>
public void ApplyDamage(int damage, Vector3 velosity, float distance)
{
if (hp <= 0)
return;

distancedamage = distance;
hp -= damage;
}


public void ApplyDamage(int damage, float distance, Vector3 dir)
{
// Once hp reaches zero, later hits only empty the bar and return.
if(hp<=0)
{
if(trainEnemyBehaviour!=null)
{
if(trainEnemyBehaviour.EnemyType != TrainEnemyBehaviour.Type.Hijacking)
{
HealthBar.fillAmount = 0;

}

}
return;

}

distancedamage = distance;
hp -= damage;
if (hp <= 0)
Dead(dir);
else
GetComponent<TrainEnimController>().PlayHitAnim();


if(trainEnemyBehaviour != null)
{
    if(trainEnemyBehaviour.EnemyType != TrainEnemyBehaviour.Type.Hijacking)
    {
        // For example, 40 hp out of 100 gives a fill of 0.4.
        val = hp*1.0f/initialHealth;
        HealthBar.fillAmount = val;
    }
}


}

public void AfterDead()
{
}

public void Dead(Vector3 direction)
{
trainEnemyBehaviour = GetComponent<TrainEnemyBehaviour>();
trainEnemyBehaviour.PlayDieSound();

if(trainEnemyBehaviour.EnemyType != TrainEnemyBehaviour.Type.Hijacking)
{

GameObject newDead = Instantiate(deadbody[0], transform.position, transform.rotation);

// The ragdoll shares the enemy's parent, so it stays in the same local frame.
newDead.transform.parent= transform.parent;
newDead.GetComponent<RagdollForce>().startingVelocity = direction.normalized;

// This poses the ragdoll to match the enemy's current pose.
CopyTransformsRecurse(transform,newDead);

// Only a Walking enemy's ragdoll is removed after 2.5 s.
if(trainEnemyBehaviour.EnemyType == TrainEnemyBehaviour.Type.Walking)
 {
Destroy(newDead, 2.5f);
}





if(trainEnemyBehaviour.EnemyType == TrainEnemyBehaviour.Type.HeliAnim)
{
gameObject.transform.parent.GetComponent<EnimHeliControll>().DieHeli();
Destroy(newDead, 5);
}

}
else
{
    if(trainEnemyBehaviour.EnemyType == TrainEnemyBehaviour.Type.HeliAnim)
    {
        trainEnemyBehaviour.DieHeliAnim();
    }
    else
    {
        trainEnemyBehaviour.EscapeCivilian();
    }
}


SendMessageUpwards("EnemyDown", SendMessageOptions.DontRequireReceiver);
// Destroy takes effect at the end of the frame, so transform.parent is still usable below.
Destroy(gameObject);
Destroy(transform.parent.gameObject, 2.5f);

GamePlayController gp = FindObjectOfType<GamePlayController>();

if(gp != null)
{
    // A parent named like the "GPTarget" pref earns getTarget(1) and a bonus of (100,30); any
    // other earns (50,10).
    if(gameObject.transform.parent.gameObject.name == PlayerPrefs.GetString("GPTarget"))
    {
        gp.getTarget(1);
        gp.addScoreBonus(100,30);
    }
    else
    {
        gp.addScoreBonus(50,10);
    }
}

}

#region Copy Transform
/// <summary>
/// Children are matched by name, one level at a time, through Transform.Find; ragdoll children with
/// no same-named source keep their pose.
/// </summary>
public void CopyTransformsRecurse(Transform src, GameObject dst)
{
dst.transform.position = src.position;
dst.transform.rotation = src.rotation;
foreach(Transform child in dst.transform)
{
Transform curSrc = src.Find(child.name);
if (curSrc)
CopyTransformsRecurse(curSrc.transform, child.gameObject);
}
}
#endregion








}
