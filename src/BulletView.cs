/*
 * Moves a fired projectile in a straight line from the attacker's fire point. It deals the
 * attacker's attack points to the first living unit it touches that is on a different layer.
 * Pooled bullets are reused, so Setup is called before each flight. The bullet goes back to the
 * pool named by bulletPath, or is destroyed if there is none, either 0.4 seconds after a hit or
 * once the attacker's flight time has passed.
 */
using PRIRORIO.Battle;
using System.Collections;
using UnityEngine;

public class BulletView : MonoBehaviour {
    public GameObject realBulletObj;
    public GameObject hitEftObj;
    float m_flyTime = 0.5f;
    private UnitView m_target;
    UnitView _attacker;
    float m_speed;
    bool m_isArrive;
    Vector3 derection;
    float bornTime;
    string bulletPath;

    public void Setup(UnitView target, float speed, UnitView attacker, string bulletPath) {
        _attacker = attacker;
        m_target = target;
        m_speed = speed;
        this.transform.rotation = attacker.firePoint.rotation;
        this.transform.position = attacker.firePoint.position;
        derection = this.transform.forward;
        bornTime = Time.time;
        m_flyTime = attacker.Unit.BulletFlyTime;
        m_isArrive = false;
        realBulletObj.SetActive(true);

        // A null path keeps the one from an earlier Setup, so a pooled bullet still returns to its
        // pool.
        if (bulletPath != null) {
            this.bulletPath = bulletPath;
        }

        if (null != hitEftObj) {
            hitEftObj.SetActive(false);
        }
    }

    public void Setup(UnitView target, float speed, UnitView attacker, string bulletPath, float randomR) {
        _attacker = attacker;
        m_target = target;
        m_speed = speed;
        // Spread variant: the start point is shifted by independent random amounts between
        // -randomR and randomR on world x and y.
        this.transform.position = GetBulletInitPos(attacker.firePoint.position, randomR);
        this.transform.rotation = attacker.firePoint.rotation;
        derection = this.transform.forward;
        bornTime = Time.time;
        m_flyTime = attacker.Unit.BulletFlyTime;
        m_isArrive = false;
        realBulletObj.SetActive(true);

        if (bulletPath != null) {
            this.bulletPath = bulletPath;
        }

        if (null != hitEftObj) {
            hitEftObj.SetActive(false);
        }
    }

    private Vector3 GetBulletInitPos(Vector3 firePos, float r) {
        float randomR = RandomUtils.instance.Obtain(-r, r);
        firePos.y += randomR;
        randomR = RandomUtils.instance.Obtain(-r, r);
        firePos.x += randomR;
        return firePos;
    }

    void OnTriggerEnter(Collider other) {
        UnitView validUnitView = other.GetComponent<UnitView>();
        if (null == validUnitView) {
            return;
        }
        if (validUnitView.Unit.IsDead) {
            return;
        }
        // Units on the attacker's layer are passed through. m_isArrive stops Update from moving
        // the bullet after a hit.
        if (_attacker.gameObject.layer != validUnitView.gameObject.layer) {
            m_isArrive = true;
            // The attacker's unit must implement ICombatable, or combat is null and the next line
            // throws.
            ICombatable combat = _attacker.Unit as ICombatable;
            BattleManager.Instance.Perform(new DamageAction(_attacker.Unit, validUnitView.Unit, combat.AttackPoints));
            StartCoroutine(OnHit());
        }
    }

    IEnumerator OnHit() {
        if (null != hitEftObj) {
            hitEftObj.SetActive(true);
        }
        realBulletObj.SetActive(false);

        yield return new WaitForSeconds(.4f);
        if (bulletPath != null) {
            BattleGroundView.objPoolMgr.Release(bulletPath, gameObject);
        } else {
            Destroy(gameObject);
        }
    }

    void Update() {
        if (false == m_isArrive) {
            // Speed is in units per second of GameTime. At speed 20 and a 0.02 s step, the bullet
            // moves 0.4 units.
            this.transform.position += derection * (m_speed * GameTime.instance.deltaTime);
        }
        if (Time.time - bornTime > m_flyTime) {
            if (bulletPath != null) {
                BattleGroundView.objPoolMgr.Release(bulletPath, gameObject);
            } else {
                Destroy(gameObject);
            }
        }
    }
}
