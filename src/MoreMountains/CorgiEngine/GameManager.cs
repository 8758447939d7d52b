/*
 * Keeps the state of the level being played: the local player character and the doors the level
 * registered. Levers and buttons open and close the doors whose number matches theirs, gates tell
 * MultiplayerHandler which exit is open, and what the partner did arrives here by object name.
 * With send set, each change is also sent to the partner.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class GameManager : PersistentSingleton<GameManager>
	{
		/// the character the local player moves
		public CharacterBehavior Player { get; set; }

		protected List<GameObject> _doors = new List<GameObject>();

		public virtual void RegisterDoorInstance(GameObject door)
		{
			_doors.Add(door);
		}

		public virtual void ClearTriggerableObjects()
		{
			_doors.Clear();
		}

		public virtual void LeverActivated(string name, bool send)
		{
			foreach (TriggerableBlockController door in DoorsFor(name))
			{
				door.Activate();
			}
			if (send)
			{
				MultiplayerHandler.instance.SendActivateObjectsWithColor(name);
			}
		}

		public virtual void LeverDeactivated(string name, bool send)
		{
			foreach (TriggerableBlockController door in DoorsFor(name))
			{
				door.Deactivate();
			}
			if (send)
			{
				MultiplayerHandler.instance.SendDeactivateObjectsWithColor(name);
			}
		}

		/// <summary>
		/// The registered doors whose number (after the first '_' of "Door_3") is the part of the
		/// trigger's name after its last '_'.
		/// </summary>
		protected virtual List<TriggerableBlockController> DoorsFor(string triggerName)
		{
			string number = triggerName.Substring(triggerName.LastIndexOf('_') + 1);
			List<TriggerableBlockController> doors = new List<TriggerableBlockController>();
			foreach (GameObject door in _doors)
			{
				if (door == null)
					continue;
				string[] parts = door.name.Split('_');
				if (parts.Length > 1 && parts[1] == number)
				{
					doors.Add(door.GetComponent<TriggerableBlockController>());
				}
			}
			return doors;
		}

		public virtual void GateOpened(string name, bool send)
		{
			SetGate(name, true);
			if (send)
			{
				MultiplayerHandler.instance.SendGateOpened(name);
			}
		}

		public virtual void GateClosed(string name, bool send)
		{
			SetGate(name, false);
			if (send)
			{
				MultiplayerHandler.instance.SendGateClosed(name);
			}
		}

		protected virtual void SetGate(string name, bool opened)
		{
			GateController gate = Named<GateController>(name);
			if (gate == null)
				return;
			if (gate.thisGatesCharacterType == CharacterType.FireBoy)
			{
				MultiplayerHandler.instance.RedGateOpened = opened;
			}
			else
			{
				MultiplayerHandler.instance.BlueGateOpened = opened;
			}
		}

		public virtual void PeerLeverActivated(string name)
		{
			LeverController lever = Named<LeverController>(name);
			if (lever != null)
			{
				lever.ActivateLever(false);
				return;
			}
			PushoverController button = Named<PushoverController>(name);
			if (button != null)
			{
				button.ActivatedRemote();
			}
		}

		public virtual void PeerLeverDeactivated(string name)
		{
			LeverController lever = Named<LeverController>(name);
			if (lever != null)
			{
				lever.DeactivateLever(false);
				return;
			}
			PushoverController button = Named<PushoverController>(name);
			if (button != null)
			{
				button.DeactivatedRemote();
			}
		}

		public virtual void PeerGateOpened(string name)
		{
			GateController gate = Named<GateController>(name);
			if (gate != null)
			{
				gate.GateOpened(false);
			}
		}

		public virtual void PeerGateClosed(string name)
		{
			GateController gate = Named<GateController>(name);
			if (gate != null)
			{
				gate.GateClosed(false);
			}
		}

		public virtual void PeerCollectedDiamond(string name)
		{
			Diamond diamond = Named<Diamond>(name);
			if (diamond != null)
			{
				diamond.CollectDiamond();
			}
		}

		public virtual void PeerObjectMoved(MovingObjectMessage message)
		{
			MovableObject movable = Named<MovableObject>(message.Name);
			if (movable != null)
			{
				movable.PeerUpdate(message);
			}
		}

		public virtual void PeerObjectMoved(RotatingObjectMessage message)
		{
			RotatableObject rotatable = Named<RotatableObject>(message.Name);
			if (rotatable != null)
			{
				rotatable.PeerUpdate(message);
			}
		}

		protected virtual T Named<T>(string name) where T : Component
		{
			GameObject found = GameObject.Find(name);
			return found != null ? found.GetComponent<T>() : null;
		}
	}
}
