/*
 * Groups game objects under triggers. Each Trigger holds one trigger GameObject and a list of
 * linked objects, and is keyed either by id or by type. TriggerMap keeps Triggers in a list and
 * searches it linearly. Its add overloads either create a Trigger for an unseen key or reuse the
 * existing one. With isTrigger set, the object replaces the trigger object; otherwise it is
 * appended to the linked list.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Assets.Scripts
{
    public class Trigger
    {

        /// <summary>
        /// Keeps insertion order and allows duplicates, because add never checks whether the object
        /// is already present.
        /// </summary>
        private List<GameObject> linkedObjects = new List<GameObject>();

        public int id;
        /// <summary>
        /// -1 marks an entry keyed by id. Entries keyed by type instead get id -1.
        /// </summary>
        public int type = -1;
        private GameObject trigger;

        public Trigger()
        {

        }

        public Trigger(int id)
        {
            this.id = id;
        }

        public Trigger(int id, int type)
        {
            this.id = id;
            this.type = type;
        }

        public Trigger(GameObject obj, int id)
        {
            this.trigger = obj;
            this.id = id;
        }

        public void add(GameObject obj)
        {
            linkedObjects.Add(obj);
        }

        public void addtrigger(GameObject obj)
        {
            this.trigger = obj;
        }

        public List<GameObject> getList()
        {
            return this.linkedObjects;
        }
    }

    public class TriggerMap
    {
        private List<Trigger> triggermap = new List<Trigger>();

        public TriggerMap()
        {

        }

        public Trigger getTrigger(int id)
        {
            // Returns the first match or null. Type-keyed entries have id -1, so getTrigger(-1)
            // can return one of them.
            return this.triggermap.Find(o => o.id == id);
        }

        public Trigger getTriggerbyType(int type)
        {
            return this.triggermap.Find(o => o.type == type);
        }

        public void add(GameObject obj, int trigger_id, bool isTrigger = false)
        {
            //if there is no trigger object, create new entry
            //if there exists trigger object, add it to the trigger object

            Trigger triggerobj = triggermap.Find(o => o.id == trigger_id);
            if (isTrigger)
            {
                if (triggerobj == null)
                {
                    // A new entry made from a trigger object starts with an empty linked list and
                    // type -1.
                    triggermap.Add(new Trigger(obj, trigger_id));
                }
                else
                    triggerobj.addtrigger(obj);
            }
            else
            {
                if (triggerobj == null)
                {
                    triggerobj = new Trigger(trigger_id);
                    triggerobj.add(obj);
                    triggermap.Add(triggerobj);
                }
                else
                {
                    triggerobj.add(obj);
                }
            }
        }

        public void add(GameObject obj, int trigger_id, int trigger_type, bool isTrigger = false)
        {
            // This overload looks up by type only. The trigger_id argument is never stored.
            Trigger triggerobj = triggermap.Find(o => o.type == trigger_type);
            if (isTrigger)
            {
                if (triggerobj == null)
                {
                    // The trigger object becomes the entry's trigger, and its id is set to -1.
                    triggerobj = new Trigger(obj, -1);
                    triggerobj.type = trigger_type;
                    triggermap.Add(triggerobj);
                }
                else
                {
                    triggerobj.addtrigger(obj);
                }
            }
            else
            {
                if (triggerobj == null)
                {
                    // A linked object for an unseen type creates an entry with no trigger object
                    // yet.
                    triggerobj = new Trigger(-1, trigger_type);
                    triggerobj.add(obj);
                    triggermap.Add(triggerobj);
                }
                else
                {
                    triggerobj.add(obj);
                }
            }
        }

        public void Clear()
        {
            this.triggermap.Clear();
        }
    }
}
