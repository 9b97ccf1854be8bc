using UnityEngine;

/// <summary>
/// Shows the shots left in a limited-ammo level, below WeaponUpgradeHUD; empty in other levels.
/// </summary>
public class AmmoLeftHUD : MonoBehaviour
{
	private UILabel _label;

	void Awake()
	{
		_label = GetComponent<UILabel>();
		GenericNotificationCenter<NotificationType, Notification>.AddListener(OnUpdateAmmoLeft, NotificationType.UpdateAmmoLeft);
	}

	void OnDestroy()
	{
		GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnUpdateAmmoLeft, NotificationType.UpdateAmmoLeft);
	}

	private void OnUpdateAmmoLeft(Notification note)
	{
		int ammoLeft = (int)note.data;
		_label.text = ammoLeft == CondomDispenser.INFINITE_AMMO ? string.Empty : string.Format(Localization.instance.Get("ammoLeft.label"), ammoLeft);
	}
}
