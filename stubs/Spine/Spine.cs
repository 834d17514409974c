// Stand-in for the Spine runtime (spine-csharp, namespace Spine): animation state per track, skeleton skins
// and event types, by name only; nothing is animated or drawn. An animation that does not loop counts as
// played after one second of game time; then the next queued one (AddAnimation) starts.
using System.Collections.Generic;

namespace Spine
{
    public class EventData
    {
        public string Name { get; private set; }

        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; private set; }

        public Event(EventData data) { Data = data; }
    }

    public class TrackEntry
    {
        internal string name;
        internal bool loop;
        internal float delay;
        internal float time;
    }

    public class AnimationState
    {
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        // Raised for the events keyed in an animation's data; the stand-in has no such data.
        public event TrackEntryEventDelegate Event;

        internal const float Length = 1f;
        readonly Dictionary<int, List<TrackEntry>> tracks = new Dictionary<int, List<TrackEntry>>();

        List<TrackEntry> Track(int trackIndex)
        {
            if (!tracks.TryGetValue(trackIndex, out List<TrackEntry> track))
                tracks[trackIndex] = track = new List<TrackEntry>();
            return track;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            List<TrackEntry> track = Track(trackIndex);
            track.Clear();
            TrackEntry entry = new TrackEntry { name = animationName, loop = loop };
            track.Add(entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry { name = animationName, loop = loop, delay = delay };
            Track(trackIndex).Add(entry);
            return entry;
        }

        internal string Current(int trackIndex)
        {
            List<TrackEntry> track = Track(trackIndex);
            return track.Count > 0 ? track[0].name : null;
        }

        internal void Update(float delta)
        {
            foreach (List<TrackEntry> track in tracks.Values)
            {
                if (track.Count == 0) continue;
                track[0].time += delta;
                if (track.Count > 1 && !track[0].loop && track[0].time >= Length + track[1].delay)
                    track.RemoveAt(0);
            }
        }
    }

    public class Skin
    {
        public string Name { get; private set; }

        public Skin(string name) { Name = name; }
    }

    public class Skeleton
    {
        public Skin Skin { get; set; }

        public void SetSkin(string skinName) { Skin = new Skin(skinName); }

        public void SetSlotsToSetupPose() { }
    }
}
