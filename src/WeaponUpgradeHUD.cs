/*
 * Label showing the active weapon upgrade's remaining ammo or time. On enable it subscribes to
 * both updates and to WeaponReset. It also sets its y to the scene position on limited-ammo
 * levels, or to posYWhenWithoutLimitedAmmo otherwise. Whichever update arrives last sets the text,
 * and WeaponReset clears it.
 */
using UnityEngine;

public class WeaponUpgradeHUD : MonoBehaviour 
{
	public float posYWhenWithoutLimitedAmmo;
	
	private UILabel _label;
	private float _originalPosY;

	// Use this for initialization
	void Awake () 
	{
		_label = GetComponent<UILabel>();
		// Captured at Awake, before OnEnable can move the label, so it keeps the scene's y.
		_originalPosY = transform.localPosition.y;
	}
	
	void OnEnable()
	{
		GenericNotificationCenter.AddListener(OnUpdateWeaponUpgradeAmmoLeft, NotificationType.UpdateWeaponUpgradeAmmoLeft);
		GenericNotificationCenter.AddListener(OnUpdateWeaponUpgradeTimeLeft, NotificationType.UpdateWeaponUpgradeTimeLeft);
		GenericNotificationCenter.AddListener(OnWeaponReset, NotificationType.WeaponReset);
		
		float posY;
		
		// Checked on every enable, so the label's position follows the level that is current at
		// that moment.
		if (LevelsManager.Instance.CurrentLevel.IsWithLimittedAmmo())
		{
			posY = _originalPosY;
		}
		else
		{
			posY = posYWhenWithoutLimitedAmmo;
		}
		
		Vector3 newPosition = transform.localPosition;
		newPosition.y = posY;
		transform.localPosition = newPosition;
	}
	
	void OnDisable()
	{
		GenericNotificationCenter.RemoveListener(OnUpdateWeaponUpgradeAmmoLeft, NotificationType.UpdateWeaponUpgradeAmmoLeft);
		GenericNotificationCenter.RemoveListener(OnUpdateWeaponUpgradeTimeLeft, NotificationType.UpdateWeaponUpgradeTimeLeft);
		GenericNotificationCenter.RemoveListener(OnWeaponReset, NotificationType.WeaponReset);
	}
	
	private void OnUpdateWeaponUpgradeAmmoLeft(Notification note)
	{
		// note.data must hold a boxed int; it is formatted into the localized ammo string.
		int ammoLeft = (int)note.data;
		_label.text = string.Format(Localization.instance.Get("ammoLeft.label"), ammoLeft);
	}

	private void OnUpdateWeaponUpgradeTimeLeft(Notification note)
	{
		// note.data must hold a boxed int here as well, not a float.
		int timeLeft = (int)note.data;
		_label.text = string.Format(Localization.instance.Get("weapontime.label"), timeLeft);
	}
	
	private void OnWeaponReset(Notification note)
	{
		_label.text = string.Empty;
	}
}
