using UnityEngine;

namespace SkyWar.Bullet
{
  public class Bullet_LerpSlow : Bullet_Linearly
  {
    /// <summary>
    /// The minimum bullet speed
    /// </summary>
    [SerializeField]
    private float minSpd = 0.2f;
    /// <summary>
    /// The delta amount of speed to lerp
    /// </summary>
    [SerializeField]
    private float deltaLerp = 0.3f;
    /// <summary>
    /// The delay time of bullet before lerping speed
    /// </summary>
    [SerializeField]
    private float timeDelay = 1f;

    private float bltSpd;
    private float timeToLerp;

    private float startSize;
    private float size;

    /// <summary>
    /// Process logic of bullet base on moving type
    /// </summary>
    protected override void Update()
    {
      if (actived && !stop)
      {
        //Lerp speed
        if (timeToLerp <= Time.time)
        {
          // The decrement is applied per frame, not scaled by Time.deltaTime, so deceleration
          // depends on frame rate; Max keeps speed from dropping below minSpd.
          bltSpd = Mathf.Max(minSpd, bltSpd - deltaLerp);
        }

        //Chaneg size
        size = Mathf.MoveTowards(size, startSize, Time.deltaTime * 2f);
        transform.localScale = new Vector3(size, size, 1);
        
        /* LINEAR BEHAVIOUR */
      
        //Distance bullet would fly amount of frame
        distance = bltSpd * Time.deltaTime;

        //Save last frame
        lastFrame = transform.position;

        //Estimate new position
        estimateFrame.x = lastFrame.x + distance * Mathf.Cos((startInfo.startRotation + 90) * Mathf.PI / 180);
        // Adding 90 degrees makes rotation 0 fly straight up (+y) instead of along +x.
        estimateFrame.y = lastFrame.y + distance * Mathf.Sin((startInfo.startRotation + 90) * Mathf.PI / 180);
        estimateFrame.z = GameLayer.layerBullet;
      
        //Hit detect
        if (HitDetected(lastFrame, estimateFrame, startInfo.targetLayer))
        {
          if (hit2D.collider != null)
          {
            OnCollide(hit2D.collider);
            DestroyedEffect(hit2D.collider.transform, transform.position);
          }

          // Stop is set before pooling so this instance skips movement until SetBullet runs again.
          stop = true;
          PoolingManager.PoolObject(gameObject);
          // Return skips the lifetime check for a bullet already sent back to the pool.
          return;
        }
        else
        {
          transform.position = estimateFrame;
          distanceMove += distance;
        }
      }
    
      /* CHECK LIFE BULLET BEHAVIOUR */
      if (destroyType == DestroyTypes.TimeDestroy)
      {
        if (Time.time >= lifeTime)
        {
          OnDestroyed();
        }
      }
      else
      {
        // Bullets leave the play area outside x in [-10, 10] or y in [-15, 15].
        if (transform.position.y > 15 ||
            transform.position.y < -15 ||
            transform.position.x < -10 ||
            transform.position.x > 10)
        {
          OnDestroyed();
        }
      }
    }

    /// <summary>
    /// Set start infomations for bullet
    /// </summary>
    public override void SetBullet(BulletStartInfomations startInfo)
    {
      base.SetBullet(startInfo);

      bltSpd = rootBltSpd;
      // Bullet spawns at half size and grows toward startSize at 2 units per second, e.g.
      // startSize 1 reaches full size after 0.25 seconds.
      size = startInfo.startSize / 2;
      transform.localScale = new Vector3(size, size, 1);

      startSize = startInfo.startSize;
      // Slowing starts only after timeDelay seconds from spawn.
      timeToLerp = Time.time + timeDelay;
    }
  }
}
