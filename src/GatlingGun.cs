using UnityEngine;

/// <summary>
/// The volunteer's weapon: each Shoot spends one round of the unit's magazine and fires it
/// through the view, which starts the reload once the magazine is empty.
/// </summary>
public class GatlingGun : MonoBehaviour, IWeapon
{
    UnitView _view;

    public void Init(UnitView view)
    {
        _view = view;
    }

    public void Shoot()
    {
        _view.Unit.LeftBullet--;
        _view.OnShoot();
    }
}
