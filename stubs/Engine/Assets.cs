// Stand-ins for the engine assets the scripts use: Cinemachine, TextMeshPro and the paid
// MoreMountains asset (Tools, Feedbacks, InventoryEngine, TopDownEngine). Not their code; plain
// members written from the scripts' calls. Events really dispatch; the inventory really searches;
// Kill really marks the character dead; feedbacks and the camera only record what they were told.
using System.Collections.Generic;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
        public Transform LookAt;
    }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text;
    }
}

namespace MoreMountains.Tools
{
    public interface MMEventListener<T>
    {
        void OnMMEvent(T eventType);
    }

    public static class MMEventManager
    {
        static class Listeners<T>
        {
            public static readonly List<MMEventListener<T>> List = new();
        }

        /// <summary>Dispatches in listening order, to a copy of the list, since handlers raise events too.</summary>
        public static void TriggerEvent<T>(T newEvent)
        {
            foreach (var listener in Listeners<T>.List.ToArray())
                listener.OnMMEvent(newEvent);
        }

        public static void MMEventStartListening<T>(this MMEventListener<T> caller) => Listeners<T>.List.Add(caller);

        public static void MMEventStopListening<T>(this MMEventListener<T> caller) => Listeners<T>.List.Remove(caller);
    }

    public struct MMGameEvent
    {
        public string EventName;

        public static void Trigger(string newName) => MMEventManager.TriggerEvent(new MMGameEvent { EventName = newName });
    }
}

namespace MoreMountains.Feedbacks
{
    public class MMF_Player : MonoBehaviour
    {
        public bool IsPlaying;
        public void PlayFeedbacks() => IsPlaying = true;
    }
}

namespace MoreMountains.InventoryEngine
{
    public class InventoryItem : Object
    {
        public string ItemID;
        public string ItemName;
        public string Description;
        public int Quantity = 1;

        public InventoryItem Copy() => (InventoryItem)MemberwiseClone();
    }

    public enum MMInventoryEventType { Pick, Select, Drop }

    public struct MMInventoryEvent
    {
        public MMInventoryEventType InventoryEventType;
        public InventoryItem EventItem;

        public static void Trigger(MMInventoryEventType eventType, InventoryItem eventItem) =>
            MMEventManager.TriggerEvent(new MMInventoryEvent { InventoryEventType = eventType, EventItem = eventItem });
    }

    public class Inventory : MonoBehaviour
    {
        public List<InventoryItem> Content = new();

        /// <summary>The slots whose item has this ID.</summary>
        public List<int> InventoryContains(string searchedItemID)
        {
            var slots = new List<int>();
            for (int i = 0; i < Content.Count; i++)
                if (Content[i].ItemID == searchedItemID)
                    slots.Add(i);
            return slots;
        }

        /// <summary>Stacks onto the first slot with the same ID, else stores a copy in a new slot.</summary>
        public void AddItem(InventoryItem itemToAdd, int quantity)
        {
            var slots = InventoryContains(itemToAdd.ItemID);
            if (slots.Count > 0)
            {
                Content[slots[0]].Quantity += quantity;
                return;
            }
            var copy = itemToAdd.Copy();
            copy.Quantity = quantity;
            Content.Add(copy);
        }
    }
}

namespace MoreMountains.TopDownEngine
{
    public class Health : MonoBehaviour
    {
        public float CurrentHealth = 100f;
        public void Kill() => CurrentHealth = 0f;
    }

    public class CharacterMovement : MonoBehaviour
    {
        public bool AbilityPermitted;
    }

    public enum TopDownEngineEventTypes { LevelStart, SpawnComplete }

    public struct TopDownEngineEvent
    {
        public TopDownEngineEventTypes EventType;

        public static void Trigger(TopDownEngineEventTypes eventType) =>
            MMEventManager.TriggerEvent(new TopDownEngineEvent { EventType = eventType });
    }

    public struct MMDamageTakenEvent
    {
        public Health AffectedHealth;

        public static void Trigger(Health affectedHealth) =>
            MMEventManager.TriggerEvent(new MMDamageTakenEvent { AffectedHealth = affectedHealth });
    }
}
