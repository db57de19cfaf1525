 /*
  * Plays one-shot particle effects at world positions for asteroid collisions, burning dust,
  * high-score confetti, death and spaceship explosions. Awake looks up each effect by child name
  * under this object and caches the components. It then stops and hides them all. Each Activate
  * method later moves an effect, may resize or recolour it, turns its objects on and plays it.
  * DeactivateParticleSystem is the shared reset that returns every cached effect to stopped and
  * inactive, and it needs Awake to have filled the references first.
  */
 using System;
using QUADETRA.QUADETRALogger;
using QUADETRA.QUADETRAYosh;
using UnityEngine;

public class ParticleSystemManager : MonoSingleton<ParticleSystemManager> {
  //*****BROWN*****
  private GameObject   brownAstroidCollisionSystem;
  /// <summary>
  /// The four fragment systems and the explosion are children of the brown collision object, so
  /// moving that parent moves all five together.
  /// </summary>
  private ParticleSystem brownSmallAstroidSystem1;
  private ParticleSystem brownSmallAstroidSystem2;
  private ParticleSystem brownSmallAstroidSystem3;
  private ParticleSystem brownSmallAstroidSystem4;
  private ParticleSystem brownExplosionSystem;
  private bool           brownCanFall;
  private Rigidbody2D    brownBody;

  //*****GREY*****
  private GameObject   greyAstroidCollisionSystem;
  /// <summary>
  /// Same layout as the brown group: four fragment systems and an explosion under one parent that
  /// is moved as a unit.
  /// </summary>
  private ParticleSystem greySmallAstroidSystem1;
  private ParticleSystem greySmallAstroidSystem2;
  private ParticleSystem greySmallAstroidSystem3;
  private ParticleSystem greySmallAstroidSystem4;
  private ParticleSystem greyExplosionSystem;
  private bool           greyCanFall;

  private ParticleSystem burnDustSystem;

  /// <summary>
  /// Only this parent is moved; the confetti child follows it and is the part that is played and
  /// hidden.
  /// </summary>
  private GameObject   highScoreSystem;
  private ParticleSystem confettiSystem;

  private ParticleSystem deathSystem;

  private ParticleSystem spaceshipSystem;


  /// <summary>
  /// Picks the size profile in the Activate methods. For brown, Small and Big share the same
  /// explosion settings and differ only in fragment sizes. Flying gives the largest fragments and
  /// triples the explosion's emission and particle cap.
  /// </summary>
  public enum CollisionTypes {
    Small,
    Big,
    Flying
  }

  private void Awake() {
    // FindChild returns null for a missing child name, so a renamed child makes the following
    // .gameObject or GetComponent call throw here at startup.
    brownAstroidCollisionSystem = transform.FindChild("BrownAstroidCollision_ParticleSystem").gameObject;
    brownSmallAstroidSystem1    = brownAstroidCollisionSystem.transform.FindChild("SmallAstroid_1_ParticleSystem").GetComponent<ParticleSystem>();
    brownSmallAstroidSystem2    = brownAstroidCollisionSystem.transform.FindChild("SmallAstroid_2_ParticleSystem").GetComponent<ParticleSystem>();
    brownSmallAstroidSystem3    = brownAstroidCollisionSystem.transform.FindChild("SmallAstroid_3_ParticleSystem").GetComponent<ParticleSystem>();
    brownSmallAstroidSystem4    = brownAstroidCollisionSystem.transform.FindChild("SmallAstroid_4_ParticleSystem").GetComponent<ParticleSystem>();
    brownExplosionSystem        = brownAstroidCollisionSystem.transform.FindChild("Explosion_ParticleSystem").GetComponent<ParticleSystem>();
    brownBody                   = brownAstroidCollisionSystem.GetComponent<Rigidbody2D>();

    greyAstroidCollisionSystem = transform.FindChild("GreyAstroidCollision_ParticleSystem").gameObject;
    greySmallAstroidSystem1    = greyAstroidCollisionSystem.transform.FindChild("SmallAstroid_1_ParticleSystem").GetComponent<ParticleSystem>();
    greySmallAstroidSystem2    = greyAstroidCollisionSystem.transform.FindChild("SmallAstroid_2_ParticleSystem").GetComponent<ParticleSystem>();
    greySmallAstroidSystem3    = greyAstroidCollisionSystem.transform.FindChild("SmallAstroid_3_ParticleSystem").GetComponent<ParticleSystem>();
    greySmallAstroidSystem4    = greyAstroidCollisionSystem.transform.FindChild("SmallAstroid_4_ParticleSystem").GetComponent<ParticleSystem>();
    greyExplosionSystem        = greyAstroidCollisionSystem.transform.FindChild("Explosion_ParticleSystem").GetComponent<ParticleSystem>();

    burnDustSystem       = transform.FindChild("BurnDust_ParticleSystem").GetComponent<ParticleSystem>();
    highScoreSystem      = transform.FindChild("HighScore_ParticleSystem").gameObject;
    confettiSystem       = highScoreSystem.transform.FindChild("Confetti_ParticleSystem").GetComponent<ParticleSystem>();
    deathSystem          = transform.FindChild("Death_ParticleSystem").GetComponent<ParticleSystem>();
    spaceshipSystem      = transform.FindChild("Spaceship_ParticleSystem").GetComponent<ParticleSystem>();
    // Starts from a clean state: every effect is stopped and its object inactive until an Activate
    // method is called.
    DeactivateParticleSystem();
  }

  /**
   * @method ActivateBrownAstroidParticleSystem
   * @param explosionPos position of the explosion in worldspace
   * @param colType type of the collision. 0 = Small, 1 = Big, 2 = FlyingAstroid
   *
   */
  public void ActivateBrownAstroidParticleSystem(Vector3 explosionPos, CollisionTypes colType, bool canFall = false) {
    //Change position

    brownAstroidCollisionSystem.transform.position = explosionPos;

    //Change size and maxParticlee

    switch(colType) {
      
      // Random.Range with int arguments excludes the upper bound, so fragment 1 gets 10 to 30 and
      // the other fragments 5 to 15. The int result is stored as a float size.
      case CollisionTypes.Small:
        brownSmallAstroidSystem1.startSize = UnityEngine.Random.Range(10, 31);
        
        brownSmallAstroidSystem2.startSize = UnityEngine.Random.Range(5, 16);
        brownSmallAstroidSystem3.startSize = UnityEngine.Random.Range(5, 16);
        brownSmallAstroidSystem4.startSize = UnityEngine.Random.Range(5, 16);

        brownExplosionSystem.startSize     = UnityEngine.Random.Range(10, 25);
        // Emission rate and maxParticles are set together, so the burst is capped at 20 live
        // particles; Flying raises both to 60.
        brownExplosionSystem.SetEmissionRate(20);
        brownExplosionSystem.maxParticles  = 20;
        break;

      case CollisionTypes.Big:
        brownSmallAstroidSystem1.startSize = UnityEngine.Random.Range(15, 51);
        
        brownSmallAstroidSystem2.startSize = UnityEngine.Random.Range(10, 16);
        brownSmallAstroidSystem3.startSize = UnityEngine.Random.Range(10, 16);
        brownSmallAstroidSystem4.startSize = UnityEngine.Random.Range(10, 16);

        brownExplosionSystem.startSize     = UnityEngine.Random.Range(10, 25);
        brownExplosionSystem.SetEmissionRate(20);
        brownExplosionSystem.maxParticles  = 20;
        break;  

      case CollisionTypes.Flying:
        // Flying example: fragment 1 gets 30 to 100, the other fragments 20 to 30 and the
        // explosion 30 to 49.
        brownSmallAstroidSystem1.startSize    = UnityEngine.Random.Range(30, 101);

        brownSmallAstroidSystem2.startSize    = UnityEngine.Random.Range(20, 31);
        brownSmallAstroidSystem3.startSize    = UnityEngine.Random.Range(20, 31);
        brownSmallAstroidSystem4.startSize    = UnityEngine.Random.Range(20, 31);

        brownExplosionSystem.startSize        = UnityEngine.Random.Range(30, 50);
        brownExplosionSystem.SetEmissionRate(60);
        brownExplosionSystem.maxParticles     = 60;
        break;

    }

    // Objects are activated before playing because DeactivateParticleSystem leaves them inactive,
    // and a particle system on an inactive object does not play.
    brownSmallAstroidSystem1.gameObject.SetActive(true);
    brownSmallAstroidSystem2.gameObject.SetActive(true);
    brownSmallAstroidSystem3.gameObject.SetActive(true);
    brownSmallAstroidSystem4.gameObject.SetActive(true);
    brownExplosionSystem.gameObject.SetActive(true);
    
    // Stop before Play makes emission start over from the beginning at the new position, even if
    // the previous burst is still playing.
    brownSmallAstroidSystem1.Stop();
    brownSmallAstroidSystem2.Stop();
    brownSmallAstroidSystem3.Stop();
    brownSmallAstroidSystem4.Stop();
    brownExplosionSystem.Stop();

    brownSmallAstroidSystem1.Play();
    brownSmallAstroidSystem2.Play();
    brownSmallAstroidSystem3.Play();
    brownSmallAstroidSystem4.Play();
    brownExplosionSystem.Play();
  }

  /// <summary>
  /// Grey collisions resize only the four fragment systems; the grey explosion keeps whatever size
  /// and emission it already has.
  /// </summary>
  public void ActivateGreyAstroidParticleSystem(Vector3 explosionPos, CollisionTypes colType) {
    greyAstroidCollisionSystem.transform.position = explosionPos;

    switch (colType) {

      case CollisionTypes.Small:
        // Fragment 1 gets 30 to 39 for Small and 50 to 59 for Big, which are narrower than the
        // brown ranges.
        greySmallAstroidSystem1.startSize = UnityEngine.Random.Range(30, 40);

        greySmallAstroidSystem2.startSize = UnityEngine.Random.Range(10, 16);
        greySmallAstroidSystem3.startSize = UnityEngine.Random.Range(10, 16);
        greySmallAstroidSystem4.startSize = UnityEngine.Random.Range(10, 16);
        break;

      case CollisionTypes.Big:
        greySmallAstroidSystem1.startSize = UnityEngine.Random.Range(50, 60);

        greySmallAstroidSystem2.startSize = UnityEngine.Random.Range(20, 26);
        greySmallAstroidSystem3.startSize = UnityEngine.Random.Range(20, 26);
        greySmallAstroidSystem4.startSize = UnityEngine.Random.Range(20, 26);
        break;

      case CollisionTypes.Flying:
        greySmallAstroidSystem1.startSize = UnityEngine.Random.Range(30, 101);

        greySmallAstroidSystem2.startSize = UnityEngine.Random.Range(20, 31);
        greySmallAstroidSystem3.startSize = UnityEngine.Random.Range(20, 31);
        greySmallAstroidSystem4.startSize = UnityEngine.Random.Range(20, 31);
        break;

    }

    greySmallAstroidSystem1.gameObject.SetActive(true);
    greySmallAstroidSystem2.gameObject.SetActive(true);
    greySmallAstroidSystem3.gameObject.SetActive(true);
    greySmallAstroidSystem4.gameObject.SetActive(true);
    greyExplosionSystem.gameObject.SetActive(true);
    
    // No Stop precedes these Play calls, unlike the brown and spaceship effects.
    greySmallAstroidSystem1.Play();
    greySmallAstroidSystem2.Play();
    greySmallAstroidSystem3.Play();
    greySmallAstroidSystem4.Play();
    greyExplosionSystem.Play();
  }

  /// <summary>
  /// Only moves, activates and plays the dust; it stays active after playing until
  /// DeactivateParticleSystem hides it.
  /// </summary>
  public void ActivateDustSystem(Vector3 explosionPos) {
    burnDustSystem.transform.position = explosionPos;
    burnDustSystem.gameObject.SetActive(true);
    burnDustSystem.Play();
  }

  public void ActivateConfettiSystem(Vector3 explosionPos) {
    // The confetti is positioned through its parent highScoreSystem, which stays active throughout
    // since only the confetti child is toggled.
    highScoreSystem.transform.position = explosionPos;
    confettiSystem.gameObject.SetActive(true);
    confettiSystem.Play();
  }

  public void ActivateDeathSystem(Vector3 explosionPos) {
    deathSystem.transform.position = explosionPos;
    deathSystem.gameObject.SetActive(true);
    deathSystem.Play();
  }

  public void ActivateSpaceshipSystem(Vector3 explosionPos, Color explosionColor) {
    spaceshipSystem.transform.position = explosionPos;
    // The colour applies to particles emitted after this assignment, so it is set before the
    // restart below.
    spaceshipSystem.startColor = explosionColor;
    spaceshipSystem.gameObject.SetActive(true);
    spaceshipSystem.Stop();
    spaceshipSystem.Play();
  }

  /// <summary>
  /// Stops every cached effect first and then deactivates its object. Parent objects such as the
  /// collision groups and highScoreSystem are left active.
  /// </summary>
  public void DeactivateParticleSystem() {
    brownSmallAstroidSystem1.Stop();
    brownSmallAstroidSystem2.Stop();
    brownSmallAstroidSystem3.Stop();
    brownSmallAstroidSystem4.Stop();
    brownExplosionSystem.Stop();

    greySmallAstroidSystem1.Stop();
    greySmallAstroidSystem2.Stop();
    greySmallAstroidSystem3.Stop();
    greySmallAstroidSystem4.Stop();
    greyExplosionSystem.Stop();

    burnDustSystem.Stop();

    confettiSystem.Stop();

    deathSystem.Stop();

    spaceshipSystem.Stop();

    brownSmallAstroidSystem1.gameObject.SetActive(false);
    brownSmallAstroidSystem2.gameObject.SetActive(false);
    brownSmallAstroidSystem3.gameObject.SetActive(false);
    brownSmallAstroidSystem4.gameObject.SetActive(false);
    brownExplosionSystem.gameObject.SetActive(false);

    greySmallAstroidSystem1.gameObject.SetActive(false);
    greySmallAstroidSystem2.gameObject.SetActive(false);
    greySmallAstroidSystem3.gameObject.SetActive(false);
    greySmallAstroidSystem4.gameObject.SetActive(false);
    greyExplosionSystem.gameObject.SetActive(false);

    burnDustSystem.gameObject.SetActive(false);

    confettiSystem.gameObject.SetActive(false);

    deathSystem.gameObject.SetActive(false);

    spaceshipSystem.gameObject.SetActive(false);
  }
}
