/*
 * Plays UI and building-focus sounds through static methods, so callers need no reference to the
 * component. Awake stores the instance in a static slot. Each Play method checks that slot and the
 * chosen AudioSource, then plays that source's own clip with PlayOneShot, so repeated calls
 * overlap rather than restart. Calls made before any instance has run Awake, or aimed at an
 * unassigned source, do nothing. Whichever instance ran Awake last is the one used.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class BaseSoundController : MonoBehaviour
{
	/// <summary>
	/// Static slot shared by every Play method; it holds the last instance whose Awake ran and
	/// stays null until then.
	/// </summary>
	[NonSerialized]
	private static BaseSoundController Me;

	/// <summary>
	/// Each AudioSource is assigned in the inspector and plays its own clip; leaving a slot empty
	/// just mutes that sound.
	/// </summary>
	public AudioSource ButtonAcceptSound;

	public AudioSource ButtonCancelSound;

	public AudioSource ButtonPurchaseSound;

	public AudioSource ButtonSound;

	/// <summary>
	/// One source per building piece; PlayBasePieceFocusSound maps each handled ePieceType value to
	/// exactly one of these fields.
	/// </summary>
	public AudioSource PieceFocus_Armory;

	public AudioSource PieceFocus_Barracks;

	public AudioSource PieceFocus_BioDome;

	public AudioSource PieceFocus_CentralCommand;

	public AudioSource PieceFocus_CommunicationTower;

	public AudioSource PieceFocus_Depository;

	public AudioSource PieceFocus_Factory;

	public AudioSource PieceFocus_Forge;

	public AudioSource PieceFocus_GasDepot;

	public AudioSource PieceFocus_GasReservoir;

	public AudioSource PieceFocus_Generator;

	public AudioSource PieceFocus_Hangar;

	public AudioSource PieceFocus_Laboratory;

	public AudioSource PieceFocus_Refinery;

	public AudioSource PieceFocus_RoboticsPlant;

	public AudioSource PieceFocus_SolarPanel;

	public AudioSource PieceFocus_SpacePad;

	public AudioSource PieceFocus_Stockpile;

	/// <summary>
	/// Set in Awake rather than Start so the static Play methods already work during other objects'
	/// Start calls; a second instance overwrites the first.
	/// </summary>
	private void Awake()
	{
		Me = this;
	}

	/// <summary>
	/// Plays the accept sound; like the other button methods below, it silently skips when the
	/// controller or its source is missing.
	/// </summary>
	public static void PlayButtonAcceptSound()
	{
		// Unity's overloaded null check treats a destroyed object as null, so a destroyed instance
		// or source is skipped too.
		if (Me != null && Me.ButtonAcceptSound != null)
		{
			// PlayOneShot is given the source's own clip, so a sound already playing on the same
			// source keeps going underneath.
			Me.ButtonAcceptSound.PlayOneShot(Me.ButtonAcceptSound.clip);
		}
	}

	/// <summary>
	/// Same guard and one-shot playback as the accept sound, using the cancel source.
	/// </summary>
	public static void PlayButtonCancelSound()
	{
		if (Me != null && Me.ButtonCancelSound != null)
		{
			Me.ButtonCancelSound.PlayOneShot(Me.ButtonCancelSound.clip);
		}
	}

	/// <summary>
	/// Purchase sound, with the same guard and playback as the other button methods.
	/// </summary>
	public static void PlayButtonPurchaseSound()
	{
		if (Me != null && Me.ButtonPurchaseSound != null)
		{
			Me.ButtonPurchaseSound.PlayOneShot(Me.ButtonPurchaseSound.clip);
		}
	}

	/// <summary>
	/// Plays the plain button source, following the same guard as the other three button methods.
	/// </summary>
	public static void PlayButtonSound()
	{
		if (Me != null && Me.ButtonSound != null)
		{
			Me.ButtonSound.PlayOneShot(Me.ButtonSound.clip);
		}
	}

    /// <summary>
    /// Looks up the focus source for the given piece type and plays it one-shot; each case guards
    /// its own source, so a missing source for one piece type does not affect the others.
    /// </summary>
    public static void PlayBasePieceFocusSound(ePieceType type)
    {
        // ePieceType values without a case here match nothing in the switch and play no sound.
        switch (type)
        {
            // Every case has the same shape: check the instance, check the one field for this
            // type, play its clip.
            case ePieceType.ARMORY:
            {
                if (Me != null && Me.PieceFocus_Armory != null)
                {
                    Me.PieceFocus_Armory.PlayOneShot(Me.PieceFocus_Armory.clip);
                }

                break;
            }

            case ePieceType.BARRACKS:
            {
                if (Me != null && Me.PieceFocus_Barracks != null)
                {
                    Me.PieceFocus_Barracks.PlayOneShot(Me.PieceFocus_Barracks.clip);
                }

                break;
            }

            case ePieceType.BIO_DOME:
            {
                if (Me != null && Me.PieceFocus_BioDome != null)
                {
                    Me.PieceFocus_BioDome.PlayOneShot(Me.PieceFocus_BioDome.clip);
                }

                break;
            }

            case ePieceType.CENTRAL_COMMAND:
            {
                if (Me != null && Me.PieceFocus_CentralCommand != null)
                {
                    Me.PieceFocus_CentralCommand.PlayOneShot(Me.PieceFocus_CentralCommand.clip);
                }

                break;
            }

            case ePieceType.COMMUNICATION_TOWER:
            {
                if (Me != null && Me.PieceFocus_CommunicationTower != null)
                {
                    Me.PieceFocus_CommunicationTower.PlayOneShot(Me.PieceFocus_CommunicationTower.clip);
                }

                break;
            }

            case ePieceType.DEPOSITORY:
            {
                if (Me != null && Me.PieceFocus_Depository != null)
                {
                    Me.PieceFocus_Depository.PlayOneShot(Me.PieceFocus_Depository.clip);
                }

                break;
            }

            case ePieceType.FACTORY:
            {
                if (Me != null && Me.PieceFocus_Factory != null)
                {
                    Me.PieceFocus_Factory.PlayOneShot(Me.PieceFocus_Factory.clip);
                }

                break;
            }

            case ePieceType.FORGE:
            {
                if (Me != null && Me.PieceFocus_Forge != null)
                {
                    Me.PieceFocus_Forge.PlayOneShot(Me.PieceFocus_Forge.clip);
                }

                break;
            }

            case ePieceType.GAS_DEPOT:
            {
                if (Me != null && Me.PieceFocus_GasDepot != null)
                {
                    Me.PieceFocus_GasDepot.PlayOneShot(Me.PieceFocus_GasDepot.clip);
                }

                break;
            }

            case ePieceType.GAS_RESERVOIR:
            {
                if (Me != null && Me.PieceFocus_GasReservoir != null)
                {
                    Me.PieceFocus_GasReservoir.PlayOneShot(Me.PieceFocus_GasReservoir.clip);
                }

                break;
            }

            case ePieceType.GENERATOR:
            {
                if (Me != null && Me.PieceFocus_Generator != null)
                {
                    Me.PieceFocus_Generator.PlayOneShot(Me.PieceFocus_Generator.clip);
                }

                break;
            }

            case ePieceType.HANGAR:
            {
                if (Me != null && Me.PieceFocus_Hangar != null)
                {
                    Me.PieceFocus_Hangar.PlayOneShot(Me.PieceFocus_Hangar.clip);
                }

                break;
            }

            case ePieceType.LABORATORY:
            {
                if (Me != null && Me.PieceFocus_Laboratory != null)
                {
                    Me.PieceFocus_Laboratory.PlayOneShot(Me.PieceFocus_Laboratory.clip);
                }

                break;
            }

            case ePieceType.REFINERY:
            {
                if (Me != null && Me.PieceFocus_Refinery != null)
                {
                    Me.PieceFocus_Refinery.PlayOneShot(Me.PieceFocus_Refinery.clip);
                }

                break;
            }

            case ePieceType.ROBOTICS_PLANT:
            {
                if (Me != null && Me.PieceFocus_RoboticsPlant != null)
                {
                    Me.PieceFocus_RoboticsPlant.PlayOneShot(Me.PieceFocus_RoboticsPlant.clip);
                }

                break;
            }

            case ePieceType.SOLAR_PANEL:
            {
                if (Me != null && Me.PieceFocus_SolarPanel != null)
                {
                    Me.PieceFocus_SolarPanel.PlayOneShot(Me.PieceFocus_SolarPanel.clip);
                }

                break;
            }

            case ePieceType.SPACE_PAD:
            {
                if (Me != null && Me.PieceFocus_SpacePad != null)
                {
                    Me.PieceFocus_SpacePad.PlayOneShot(Me.PieceFocus_SpacePad.clip);
                }

                break;
            }

            case ePieceType.STOCKPILE:
            {
                if (Me != null && Me.PieceFocus_Stockpile != null)
                {
                    Me.PieceFocus_Stockpile.PlayOneShot(Me.PieceFocus_Stockpile.clip);
                }

                break;
            }
        }
    }
}
