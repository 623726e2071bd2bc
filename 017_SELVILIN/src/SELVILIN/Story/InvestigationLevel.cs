/*
 * Moves the investigation party between rooms and tracks the room the player is in.
 * GetLocationPath finds the cheapest room sequence from CurrentLocation, GoTo hands that sequence
 * to the Travel struct and waits, and an outside caller moves the party one room per
 * TravelNextPoint call until the last room is reached or StopTravel ends the travel. Moove and
 * GoTo change CurrentLocation and the lit room only when the group includes a player character,
 * while SpawnPCGroup sets CurrentLocation without touching lights.
 */
using SELVILIN.Async;
using SELVILIN.OWH;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace SELVILIN.Story
{
    public class InvestigationLevel : BaseLevel<InvestigationSpaceLocation>
    {
        [SerializeField] private float _crossWaitTime;

        public InvestigationSpaceLocation CurrentLocation { get; private set; }
        /// <summary>
        /// True whenever no travel is running, including before the first GoTo, because the initial
        /// Travel starts finished.
        /// </summary>
        public bool FinishTravel => _currentTravel.Finish;

        /// <summary>
        /// Travel is a struct, so its methods change this field in place; calling Init or
        /// MoveToNext on a local copy would leave the level's travel unchanged.
        /// </summary>
        private Travel _currentTravel = new Travel { Finish = true };

        /// <summary>
        /// Dijkstra search over AccessibleLocation links, where entering a room costs that room's
        /// TravelCost. Returns the rooms to walk through in travel order, without CurrentLocation
        /// and ending with the destination: an empty list for the current room, null when
        /// unreachable. Example: from A, with A→B where B costs 1 and B→C where C costs 2, C gets
        /// distance 3 with previous C=B and B=A, giving [B, C].
        /// </summary>
        private List<InvestigationSpaceLocation> GetLocationPath(InvestigationSpaceLocation pDestination)
        {
            // A directly accessible destination is returned at once as a one-step path, without
            // weighing its cost against longer routes.
            for (int i = 0; i < CurrentLocation.AccessibleLocation.Length; i++)
            {
                if (CurrentLocation.AccessibleLocation[i] == pDestination)
                {
                    List<InvestigationSpaceLocation> directPath = new List<InvestigationSpaceLocation>();
                    directPath.Add(pDestination);
                    return directPath;
                }
            }

            Dictionary<InvestigationSpaceLocation, InvestigationSpaceLocation> previous = new Dictionary<InvestigationSpaceLocation, InvestigationSpaceLocation>();
            Dictionary<InvestigationSpaceLocation, int> distance = new Dictionary<InvestigationSpaceLocation, int>();
            HashSet<InvestigationSpaceLocation> unvisited = new HashSet<InvestigationSpaceLocation>(_ScenarioLocation);

            foreach (InvestigationSpaceLocation loc in _ScenarioLocation)
            {
                distance[loc] = int.MaxValue;
            }

            distance[CurrentLocation] = 0;

            while (unvisited.Count > 0)
            {
                InvestigationSpaceLocation current = null;
                int minDistance = int.MaxValue;
                foreach (InvestigationSpaceLocation loc in unvisited)
                {
                    if (distance[loc] < minDistance)
                    {
                        minDistance = distance[loc];
                        current = loc;
                    }
                }

                // current stays null when every remaining room is still at int.MaxValue, so the
                // rest cannot be reached; the search also stops once the destination is the
                // closest unvisited room, as its distance is then final.
                if (current == null || current == pDestination)
                    break;

                unvisited.Remove(current);

                foreach (InvestigationSpaceLocation neighbor in current.AccessibleLocation)
                {
                    if (!unvisited.Contains(neighbor))
                        continue;

                    // distance[current] is finite here because only rooms below int.MaxValue get
                    // selected, so adding a byte cost cannot overflow.
                    int alt = distance[current] + neighbor.TravelCost;
                    if (alt < distance[neighbor])
                    {
                        distance[neighbor] = alt;
                        previous[neighbor] = current;
                    }
                }
            }

            // The destination gets a predecessor only if some route reached it; the current room
            // needs none and yields an empty path.
            if (!previous.ContainsKey(pDestination) && pDestination != CurrentLocation)
            {
                return null;
            }

            List<InvestigationSpaceLocation> path = new List<InvestigationSpaceLocation>();
            InvestigationSpaceLocation step = pDestination;

            while (step != CurrentLocation)
            {
                path.Insert(0, step);
                step = previous[step];
            }

            return path;
        }
        /// <summary>
        /// Switches every scenario room's lights off, so that afterwards only the room lit by Moove
        /// or GoTo is on.
        /// </summary>
        public void Init()
        {
            for (int i = 0; i < _ScenarioLocation.Length; i++)
            {
                _ScenarioLocation[i].UpdateLight(false);
            }
        }

        /// <summary>
        /// Ends a running travel early; GoTo then settles on the last room the travel actually
        /// reached.
        /// </summary>
        public void StopTravel()
        {
            _currentTravel.Finish = true;
        }

        /// <summary>
        /// Call only while FinishTravel is false, since each call steps to the next room of the
        /// path and the path has no room beyond the last.
        /// </summary>
        public InvestigationSpaceLocation TravelNextPoint()
        {
            return _currentTravel.MoveToNext();
        }

        /// <summary>
        /// Removes and returns the first item in the current room with a matching ID, or returns
        /// null and leaves the list unchanged.
        /// </summary>
        public BaseItem CollectItemFromCurrentLocation(uint pItemId)
        {
            BaseItem returnItem = null;
            for (int i = 0; i < CurrentLocation.Items.Count; i++)
            {
                if (CurrentLocation.Items[i].ID == pItemId)
                {
                    returnItem = CurrentLocation.Items[i];
                    break;
                }
            }

            if (returnItem != null)
            {
                CurrentLocation.Items.Remove(returnItem);
                return returnItem;
            }

            return null;
        }



        public void Moove(string pLocation, params OWHCharacter[] pCharacters)
        {
            Moove(GetLocation(pLocation), pCharacters);
        }

        public void SpawnPCGroup(InvestigationSpaceLocation pLocation, params OWHCharacter[] pCharacters)
        {
            CurrentLocation = pLocation;
            for (int i = 0; i < pCharacters.Length; i++)
            {
                CurrentLocation.CharacterEnter(pCharacters[i]);
            }
        }

        /// <summary>
        /// Moves characters instantly. A player character turns the previous room's light off (the
        /// null check covers the first move) and lights the new room; other characters only enter
        /// it.
        /// </summary>
        public void Moove(InvestigationSpaceLocation pLocation, params OWHCharacter[] pCharacters)
        {
            for (int i = 0; i < pCharacters.Length; i++)
            {
                if (pCharacters[i] is OWHPlayerCharacter)
                {
                    CurrentLocation?.UpdateLight(false);
                    CurrentLocation = pLocation;
                    CurrentLocation.UpdateLight(true);
                }
                pLocation.CharacterEnter(pCharacters[i]);
            }
        }

        /// <summary>
        /// With a player in the group, the party walks the found path and the task completes only
        /// when the travel finishes; without one, every character is placed in the destination at
        /// once and CurrentLocation is left unchanged.
        /// </summary>
        public async Task GoTo(InvestigationSpaceLocation pLocation, params OWHCharacter[] pCharacters)
        {
            bool isWithPlayer = false;
            for (int i = 0; i < pCharacters.Length; i++)
            {
                if (pCharacters[i] is OWHPlayerCharacter)
                {
                    isWithPlayer = true;
                    break;
                }
            }

            if (isWithPlayer)
            {
                List<InvestigationSpaceLocation> path = null;
                    path = GetLocationPath(pLocation);


                CurrentLocation.UpdateLight(false);

                if (path == null)
                {
                    LogManager.Error.LogError("No path Find", $"Asked to moove from {CurrentLocation.name} to {pLocation.name} but no path found! Teleporting to avoid error");

                    // An unreachable destination falls back to placing the characters directly in
                    // it.
                    for (int j = 0; j < pCharacters.Length; j++)
                    {
                        pLocation.CharacterEnter(pCharacters[j]);
                    }
                }
                else if (!_currentTravel.Finish)
                {
                    LogManager.Error.LogError("Travel should be unique", $"Set a new travel while the current is not finished");
                }
                // An empty path is a travel to the current room: the group is already there.
                else if (path.Count > 0)
                {
                    _currentTravel.Init(path.ToArray(), pCharacters);
                    path = null;

                    // Resumes when TravelNextPoint enters the last room or StopTravel is called.
                    await AsyncUtility.WaitUntil(() => _currentTravel.Finish);

                    InvestigationSpaceLocation reached = _currentTravel.CurrentLocation;
                    // After StopTravel the party may be partway, so CurrentLocation becomes the
                    // last room entered, or stays as it was when no step was taken and the index
                    // is still -1.
                    pLocation = reached != null ? reached : CurrentLocation;
                }

                CurrentLocation = pLocation;
                CurrentLocation.UpdateLight(true);
            }
            else
            {
                for (int i = 0; i < pCharacters.Length; i++)
                {
                    pLocation.CharacterEnter(pCharacters[i]);
                }
            }
        }

        public void SwapCurentLocationActiveNPC()
        {
            CurrentLocation.SwapActiveNPC();
        }

        public void SetActiveNPC(bool pActive)
        {
            CurrentLocation.SetActiveNPC(pActive);
        }

        /// <summary>
        /// Progress of one multi-room move: _currentIndex is -1 before the first step, then points
        /// at the room the characters last entered.
        /// </summary>
        public struct Travel
        {
            private InvestigationSpaceLocation[] _path;
            private OWHCharacter[] _character;
            private int _currentIndex;

            public bool Finish;
            public InvestigationSpaceLocation CurrentLocation => _currentIndex >= 0 ? _path[_currentIndex] : null;

            public InvestigationSpaceLocation MoveToNext()
            {
                _currentIndex++;
                for (int i = 0; i < _character.Length; i++)
                {
                    _path[_currentIndex].CharacterEnter(_character[i]);
                }
                // Example: a three-room path finishes on the third MoveToNext call, as the
                // characters enter the final room.
                if (_currentIndex == _path.Length - 1)
                {
                    Finish = true;
                }
                return _path[_currentIndex];
            }

            public void Init(InvestigationSpaceLocation[] pPath, OWHCharacter[] pCharacters)
            {
                _path = pPath;
                _character = pCharacters;
                _currentIndex = -1;
                Finish = false;
            }
        }
    }
}
