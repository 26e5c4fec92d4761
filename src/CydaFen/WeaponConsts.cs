/*
 * Weapon enumerations. WeaponID and WeaponHandlerID start with None at zero, while WeaponEquipSlot
 * numbers its slots from one.
 */
namespace CydaFen {
	public enum WeaponButton {
		Fire, Reload, ChangeWeapon, Aim
	}

	public enum WeaponID {
		None,
		M9,
		MP5,
		M16,
		AK47,
		Benelli,
		MiniGun,
		Revolver,
		MK11,
		RPG,
		FlameThrower
	}

	public enum WeaponEquipSlot {
		Primary = 1,
		Secondary = 2
	}

	public enum WeaponHandlerID {
		None,
		Generic,
		Shotgun,
		FlameThrower
	}

	public enum WeaponType {
		Range,
		Melee
	}
}
