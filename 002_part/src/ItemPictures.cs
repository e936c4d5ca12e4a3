/*
 * Shows the picture of the equipped item by setting the material's main texture from one of four
 * texture arrays. ItemType picks the array, and the index comes from the garage controller's
 * static equipped values, which count from 1. Special slots read the x value for the LEFT side and
 * the y value for the RIGHT side, and hide the object when that value is zero or less.
 */
using UnityEngine;

public class ItemPictures : MonoBehaviour {

    public enum ItemsContained { NONE, WEAPONS, VEHICLES, FPS_SPECIALS, VEHICLE_SPECIALS };
    public ItemsContained ItemType;

    public enum SlotSide { NONE, LEFT, RIGHT};
    public SlotSide Side;

    /// <summary>
    /// Changing this material's texture affects every renderer that shares this Material instance.
    /// </summary>
    public Material Material_Current;

    public Texture[] Texture_Vehicles;
    public Texture[] Texture_Weapons;
    public Texture[] Texture_FPSSpecial;
    public Texture[] Texture_VehicleSpecial;

    int vehicleEquipped;
    int weaponEquipped;
    public int specialFPSEquipped;
    public int specialVehicleEquipped;

    public void InitializeLoadOut()
    {
        // Only delegates, so initializing the loadout and refreshing it after a change give the
        // same result.
        CheckEquippedItem();
    }

    public void CheckEquippedItem()
    {
        if (ItemType == ItemsContained.VEHICLES)
        {
            vehicleEquipped = (int)GUIControllerGarage.VehicleEquipped;
            // The equipped value counts from 1: a vehicle value of 1 selects Texture_Vehicles[0].
            // A value of 0, or one above the array length, throws IndexOutOfRangeException.
            Material_Current.mainTexture = Texture_Vehicles[vehicleEquipped - 1];
        }
        else if (ItemType == ItemsContained.WEAPONS)
        {
            weaponEquipped = (int)GUIControllerGarage.WeaponEquipped;
            Material_Current.mainTexture = Texture_Weapons[weaponEquipped - 1];
        }
        else if (ItemType == ItemsContained.FPS_SPECIALS)
        {
            // A slot with no side leaves its active state and texture unchanged.
            if (Side == SlotSide.NONE)
                return;

            if (Side == SlotSide.LEFT)
            {
                // The float is truncated toward zero by the cast, so x = 2 selects
                // Texture_FPSSpecial[1], and 0 hides the slot.
                specialFPSEquipped = (int)GUIControllerGarage.FPSSpecials.x;
                if (0 < specialFPSEquipped)
                {
                    // Activating here brings back a slot that an earlier call hid when nothing was
                    // equipped.
                    gameObject.SetActive(true);
                    Material_Current.mainTexture = Texture_FPSSpecial[specialFPSEquipped - 1];
                }
                else
                    gameObject.SetActive(false);
            }
            else if (Side == SlotSide.RIGHT)
            {
                specialFPSEquipped = (int)GUIControllerGarage.FPSSpecials.y;
                if (0 < specialFPSEquipped)
                {
                    gameObject.SetActive(true);
                    Material_Current.mainTexture = Texture_FPSSpecial[specialFPSEquipped - 1];
                }
                else
                    gameObject.SetActive(false);
            }
        }
        else if (ItemType == ItemsContained.VEHICLE_SPECIALS)
        {
            if (Side == SlotSide.NONE)
                return;

            if (Side == SlotSide.LEFT)
            {
                // Works like the FPS special slots, but reads the garage's VehicleSpecials and
                // uses the vehicle-special textures.
                specialVehicleEquipped = (int)GUIControllerGarage.VehicleSpecials.x;
                if (0 < specialVehicleEquipped)
                {
                    gameObject.SetActive(true);
                    Material_Current.mainTexture = Texture_VehicleSpecial[specialVehicleEquipped - 1];
                }
                else
                    gameObject.SetActive(false);
            }
            else if (Side == SlotSide.RIGHT)
            {
                specialVehicleEquipped = (int)GUIControllerGarage.VehicleSpecials.y;
                if (0 < specialVehicleEquipped)
                {
                    gameObject.SetActive(true);
                    Material_Current.mainTexture = Texture_VehicleSpecial[specialVehicleEquipped - 1];
                }
                else
                    gameObject.SetActive(false);
            }
        }
    }
}
