/*
 * Assigns animation collections per variant while the component is edited. The type field picks
 * one combat collection and one exploration collection. These are pushed into the components on
 * the States/Combat and States/Exploring children. The first frame of the exploration collection's
 * Idle1 animation is then shown on the sibling NpcSprite renderer. For any type value outside the
 * three named ones, both lookups fall back to the bald collections.
 */
using System;
using Game.Scripts.Components.SpriteAnimations;
using UnityEngine;
using NonPlayableCharacters.Combat;
using NonPlayableCharacters.MeleeBlackWarrior1.Combat.Scripts;

// ReSharper disable once CheckNamespace
namespace NonPlayableCharacters.BW_Bully {
	public class BW_BullyFSM : NpcFSM {
		public Type type;
		
		public AnimationsCollection _baldCombatCollection;
		public AnimationsCollection _baldExplorationCollection;
		public AnimationsCollection _blackCombatCollection;
		public AnimationsCollection _blackExplorationCollection;
		public AnimationsCollection _armoredCombatCollection;
		public AnimationsCollection _armoredExplorationCollection;

		/// <summary>
		/// Unity calls this in the editor when the component loads or a serialized field changes,
		/// so switching the type in the inspector re-wires the children at once.
		/// </summary>
		void OnValidate()
		{
			SetAnimationLibrariesOnChildStateMachines();
		}

		void SetAnimationLibrariesOnChildStateMachines()
		{
			var explorationLibrary = GetExplorationCollection();
			SetCombatAnimationLibrary(GetCombatCollection());
			SetExplorationAnimationLibrary(explorationLibrary);
			UpdateSpriteAnimatorLibrary(explorationLibrary);
		}

		void SetCombatAnimationLibrary(AnimationsCollection library)
		{
			// Both component lookups are made on the same child, and each assignment is skipped if
			// that component is absent; unlike the exploration path, a null library is still
			// assigned here.
			Transform combatGroup = transform.Find("States/Combat");
			MeleeEnemy meleeNpcFsm = combatGroup.GetComponent<MeleeEnemy>();
			if (meleeNpcFsm)
			{
				meleeNpcFsm.animationsCollection = library;
			}
			ANpcCombatFsm combatMachine = combatGroup.GetComponent<ANpcCombatFsm>();
			if (combatMachine)
			{
				combatMachine.animationsCollection = library;
			}
		}

		void SetExplorationAnimationLibrary(AnimationsCollection library)
		{
			if (library == null)
			{
				return;
			}
			transform.Find("States/Exploring").GetComponent<NpcExploreSateMachine>().animationsCollection = library;
		}

		void UpdateSpriteAnimatorLibrary(AnimationsCollection library)
		{
			if (library == null)
			{
				return;
			}
			// Frame 0 of Idle1 serves as a static preview, so the exploration collection must
			// contain an animation with that name.
			transform.parent.Find("NpcSprite").GetComponent<SpriteRenderer>().sprite = library.GetAnimationByName("Idle1").frames[0].sprite;
		}

		AnimationsCollection GetCombatCollection()
		{
			switch (type)
			{
				case Type.Bald:
					return _baldCombatCollection;
				case Type.Black:
					return _blackCombatCollection;
				case Type.Armored:
					return _armoredCombatCollection;
				default:
					return _baldCombatCollection;
			}
		}

		AnimationsCollection GetExplorationCollection()
		{
			switch (type)
			{
				case Type.Bald:
					return _baldExplorationCollection;
				case Type.Black:
					return _blackExplorationCollection;
				case Type.Armored:
					return _armoredExplorationCollection;
				default:
					return _baldExplorationCollection;
			}
		}

		public enum Type { Bald=0, Black=1, Armored=2 }
	}
}
