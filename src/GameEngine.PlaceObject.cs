/*
 * Turns one numeric map type code into a live scene object at grid position (x, y). A switch on
 * the code instantiates the matching prefab from Global, then sets its rotation, scale, name and
 * physics as needed, and appends it to the shared gMapObjects list. For interactive types it sets
 * bIsObject on the object's Destroy component, and that flag is also the return value; scenery and
 * plain bricks return false. In the three play modes, linked pieces (jets, orbs, bars, warps,
 * black stars) read their record from currentCell.Objects and are registered with triggerMap by
 * link id. In the editor's edit mode, stars are either lifted in draw order or counted off
 * StarCount, and every call ends by recording editor history.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

public partial class GameEngine : MonoBehaviour
{
    // Item Array - 0:Fox, 1:Brick, 2:Goal, 3:Star

    // Bool isObject for destroy gimmick after restart the game

    /// <summary>
    /// Place and create the objects in the scene.
    /// </summary>
    /// <param name="item">The type of objects, reference the item array above.</param>
    /// <param name="x">Specify the x position</param>
    /// <param name="y">Specify the y position</param>
    public static bool PlaceObject(int item, int x, int y)
    {
        // Holds the new instance for every case except the Fox and the goal, which are kept in
        // static fields instead. An item code with no matching case leaves this null and places
        // nothing.
        Transform temp = null;
        // This is the return value. It stays false unless a case sets bIsObject on the new
        // object's Destroy component. As a result bricks, slopes and every decoration return
        // false, and so does an unknown code.
        bool bIsObject = false;
        // Codes with no case, such as 4, 21, negatives or anything above 134, skip the whole
        // switch. The edit-mode history call after the switch still runs for them.
        switch (item)
        {
            // Fox
            case 0:
                // Fox is a static field shared across the partial class, so other methods reach
                // the player through it. It always points at the most recently placed player.
                Fox = Instantiate(Global.Player, new Vector3(x, y, 0), Quaternion.identity);
                // Unity names an instantiated copy "<prefab name>(Clone)". Appending the code
                // gives names like "<prefab name>(Clone)_0", and nearly every case below builds
                // its name the same way.
                Fox.name = Fox.name + "_" + item;
                // position is a shared static field, not a local, so this call overwrites whatever
                // value it held before.
                position = new Vector3(-1,0.5f,0);
                // Spawns the orb at the player's spot plus the offset. For a Fox at (3, 2) the orb
                // lands at (2, 2.5, 0).
                FoxFire = Instantiate(Global.Orb, new Vector3(x, y, 0) + position, Quaternion.identity);
                // The orb's particles are switched off right after creation. FoxFire is neither
                // added to gMapObjects nor given a Destroy flag here.
                FoxFire.GetComponent<FoxfireParticle>().ToggleParticle(false);

                // Gravity scale and drag come from the active level, so each level can tune how
                // the player falls. Both are applied before the player is ever simulated.
                Fox.GetComponent<Rigidbody2D>().gravityScale = Global.activeLevel.fGravity;
                Fox.GetComponent<Rigidbody2D>().drag = Global.activeLevel.fDrag;

                // This is a chained assignment. It first sets the component's flag to true, then
                // copies that same true into the local, so the method returns true for the player.
                bIsObject = Fox.GetComponent<Destroy>().bIsObject = true;
                // gMapObjects stores the GameObject, not the Transform that Instantiate returned.
                gMapObjects.Add(Fox.gameObject);

                break;
            // Brick
            case 1:
                // A plain brick gets no Destroy flag, so placing one returns false.
                temp = Instantiate(Global.Brick, new Vector3(x, y, 0), Quaternion.identity);
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Goal Trigger
            case 2:
                // The goal is kept in the static GoalTrigger field so that blue stars placed later
                // can reach its Animator.
                GoalTrigger = Instantiate(Global.Goal, new Vector3(x, y, 0), Quaternion.identity);
                GoalTrigger.name = GoalTrigger.name + "_" + item;
                // Marks the goal as a reset object and makes the method return true.
                bIsObject = GoalTrigger.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(GoalTrigger.gameObject);

                // Blue stars and the goal can be placed in either order. If any blue star already
                // exists, bBlueStar is non-empty and the goal switches its animation at once; case
                // 41 handles the opposite order.
                if (bBlueStar.Count > 0)
                {
                    // The string must match a trigger parameter in the goal's Animator controller.
                    GoalTrigger.GetComponent<Animator>().SetTrigger("BlackHole");
                }
                break;
            // Star
            case 3:
                // A regular star.
                temp = Instantiate(Global.Star, new Vector3(x, y, 0), Quaternion.identity);
                temp.name = temp.name + "_" + item;
                // Stars are reset objects, so placing one returns true.
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                // The following star handling applies only while the map editor is in edit mode;
                // every play mode skips it.
                if (Global.nMode == Global.Mode.MapEditor_Edit)
                {
                    // Outside link mode the break leaves the whole switch at once, so the sorting
                    // changes below are skipped. The history call after the switch still runs.
                    if (!MapEditor.mapEditor.bLinkMode)
                    {
                        // Each star placed while editing outside link mode lowers the editor's
                        // StarCount by one, for example from 3 to 2.
                        MapEditor.mapEditor.StarCount -= 1;
                        break;
                    }
                    // In link mode every SpriteRenderer on the star and its children is drawn 25
                    // sorting steps higher, for example order 5 becomes 30.
                    // GetComponentsInChildren also returns the root's own renderer.
                    SpriteRenderer[] sptRenderers = temp.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var renderer in sptRenderers)
                    {
                        renderer.sortingOrder += 25;
                    }
                    // Particle renderers get the same +25 so the star's particles keep their
                    // layering relative to its sprites.
                    ParticleSystemRenderer[] particleRenderers = temp.GetComponentsInChildren<ParticleSystemRenderer>();
                    foreach (var renderer in particleRenderers)
                    {
                        renderer.sortingOrder += 25;
                    }
                }
                break;
            //SpikeT
            case 5:
                // The four spike codes share one prefab and differ only in Z rotation: 5 uses 0°,
                // 6 uses 270°, 7 uses 180° and 8 uses 90°.
                temp = Instantiate(Global.Spike, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                // Spikes are reset objects, so placing one returns true.
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;

            //SpikeR
            case 6:
                // Code 6 is the same spike prefab turned 270° about Z.
                temp = Instantiate(Global.Spike, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 270));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;
            //SpikeB
            case 7:
                // Code 7 is the same spike prefab turned 180° about Z.
                temp = Instantiate(Global.Spike, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 180));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;
            //SpikeL
            case 8:
                // Code 8 is the same spike prefab turned 90° about Z.
                temp = Instantiate(Global.Spike, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 90));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;
            // AngleBrickDownRight
            case 9:
                // Unlike the spikes, the four sloped bricks each use their own prefab with no
                // rotation. They get no Destroy flag, so they return false.
                temp = Instantiate(Global.AngleBrick_Right, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                gMapObjects.Add(temp.gameObject);
                break;
            // AngleBrickDownLeft
            case 10:
                // Code 10 uses the AngleBrick_Left prefab unrotated.
                temp = Instantiate(Global.AngleBrick_Left, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                gMapObjects.Add(temp.gameObject);
                break;
            // AngleBrickUpRight
            case 11:
                // Code 11 uses the AngleBrick_DownRight prefab and code 12 uses
                // AngleBrick_DownLeft, both unrotated.
                temp = Instantiate(Global.AngleBrick_DownRight, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                gMapObjects.Add(temp.gameObject);
                break;
            // AngleBrickUpLeft
            case 12:
                temp = Instantiate(Global.AngleBrick_DownLeft, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                gMapObjects.Add(temp.gameObject);
                break;
            //SpringBall
            case 13:
                // The spring ball is a reset object.
                temp = Instantiate(Global.SpringBall, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;

            //WarpIn
            case 14:
                // Warps sit at z -0.1 rather than 0, and the entrance is a reset object.
                temp = Instantiate(Global.Warp_In, new Vector3(x, y, -0.1f), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);

                // Warp linking runs only in Default, MapEditor_Play and CustomMap_Play, never
                // while editing. A warp placed in edit mode keeps its plain name.
                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // List.Find returns the first WarpIn record in the current cell. That record's
                    // id, not the one passed in through x and y, is used to look up the link.
                    MapObject mapObject = currentCell.Objects.Find(o => o.type == (int)MapObject.ObjectType.WarpIn);
                    // If GetWarpLink returns null, the name is left as "<prefab name>(Clone)_14".
                    var link = Global.activeLevel.GetWarpLink(mapObject.id);
                    if (link != null)
                    {
                        // Appends two offsets taken from the link's fifth and sixth entries. For
                        // example, link[4] = 7 and link[5] = 5 give "_3_-3", because 7-4 is 3 and
                        // -(5-2) is -3.
                        temp.name += "_" + (link[4] - 4) + "_" + (-(link[5] - 2));
                    }
                }

                break;

            //WarpOut
            case 15:
                
                // The warp exit is built like the entrance, at z -0.1, and is also a reset object.
                temp = Instantiate(Global.Warp_Out, new Vector3(x, y, -0.1f), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // Looks up the first WarpOut record in the current cell, mirroring the WarpIn
                    // case.
                    MapObject mapObject = currentCell.Objects.Find(o => o.type == (int)MapObject.ObjectType.WarpOut);
                    var link = Global.activeLevel.GetWarpLink(mapObject.id);
                    if (link != null)
                    {
                        // Uses the same offset arithmetic as the entrance. For example, link[4] =
                        // 4 and link[5] = 2 give "_0_0".
                        temp.name += "_" + (link[4] - 4) + "_" + (-(link[5] - 2));
                    }
                }


                break;
            //AngleSpikeDownRight
            case 16:
                // The four angled spikes share one prefab, turned -45°, -135°, -225° and -315° for
                // codes 16 to 19. Each step is 90° further around.
                temp = Instantiate(Global.AngleSpike, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -45));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;
            //AngleSpikeDownLeft
            case 17:
                // Code 17 is the angled spike turned -135°.
                temp = Instantiate(Global.AngleSpike, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -135));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;
            //AngleSpikeUpLeft
            case 18:
                // Code 18 is the angled spike turned -225°.
                temp = Instantiate(Global.AngleSpike, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -225));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;
            //AngleSpikeUpRight
            case 19:
                // Code 19 is the angled spike turned -315°, which is the same pose as +45°.
                temp = Instantiate(Global.AngleSpike, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -315));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;
            //AirSpike
            case 20:
                // The air spike is placed unrotated and is a reset object.
                temp = Instantiate(Global.AirSpike, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;
            //GravityBall
            case 22:
                // The gravity ball is a reset object, so placing one returns true.
                temp = Instantiate(Global.GravityBall, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;
            // Grass
            case 23:
                // Codes 23 to 40 are scenery: each just instantiates its prefab and adds it to
                // gMapObjects. None sets a Destroy flag, so they all return false.
                temp = Instantiate(Global.Grass_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Grass
            case 24:
                // Second grass variant; scenery only.
                temp = Instantiate(Global.Grass_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Grass
            case 25:
                // Third grass variant; scenery only.
                temp = Instantiate(Global.Grass_3, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Bush
            case 26:
                // Bush variant; scenery only.
                temp = Instantiate(Global.Bush_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Bush
            case 27:
                temp = Instantiate(Global.Bush_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Flower
            case 28:
                // Flower variant; scenery only.
                temp = Instantiate(Global.Flower_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Flower
            case 29:
                temp = Instantiate(Global.Flower_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Mushroom
            case 30:
                // Mushroom; scenery only.
                temp = Instantiate(Global.Mushroom, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Rock
            case 31:
                // Rock variant; scenery only.
                temp = Instantiate(Global.Rock_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Rock
            case 32:
                temp = Instantiate(Global.Rock_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Vine
            case 33:
                // Vine variant; scenery only.
                temp = Instantiate(Global.Vine_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Vine
            case 34:
                temp = Instantiate(Global.Vine_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Vine_3
            case 35:
                temp = Instantiate(Global.Vine_3, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Branch_1
            case 36:
                // Branch_1 unflipped; its mirrored twin is code 37.
                temp = Instantiate(Global.Branch_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // Branch_1_flip
            case 37:
                temp = Instantiate(Global.Branch_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                // A negative X scale mirrors the branch left to right. This lets code 37 reuse the
                // Branch_1 prefab instead of needing a separate asset.
                temp.localScale = new Vector3(-1,1,1);
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // Branch_2
            case 38:
                temp = Instantiate(Global.Branch_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // Branch_2_flip
            case 39:
                temp = Instantiate(Global.Branch_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                // Code 39 mirrors Branch_2 the same way.
                temp.localScale = new Vector3(-1, 1, 1);
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // CliffRock
            case 40:
                // Cliff rock; scenery only.
                temp = Instantiate(Global.CliffRock, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // BlueStar
            case 41:
                temp = Instantiate(Global.BlueStar, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                // The suffix is the list count read before the Add below, so it equals the index
                // of this star's new entry. The first blue star becomes "_41_0" and the second
                // "_41_1", so this read must stay ahead of the Add.
                temp.name = temp.name + "_" + item + "_" + bBlueStar.Count;
                //--->Added field to the array
                bBlueStar.Add(false);
                // Blue stars are reset objects.
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);

                // Pairs with the check in case 2. If the goal already exists, placing a blue star
                // switches its animation. Every blue star fires the trigger again.
                if (GoalTrigger != null)
                {
                    GoalTrigger.GetComponent<Animator>().SetTrigger("BlackHole");
                }
                break;

            // AngleGrass_1up
            case 42:
                // The angled grass pieces share a prefab per variant. The "up" codes turn it -315°
                // (the same as +45°) and the "down" codes turn it -45°.
                temp = Instantiate(Global.AngleGrass_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -315));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // AngleGrass_1down
            case 43:
                // AngleGrass_1 turned -45° for the down-facing slope.
                temp = Instantiate(Global.AngleGrass_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -45));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // AngleGrass_2up
            case 44:
                // AngleGrass_2 turned -315° for the up-facing slope.
                temp = Instantiate(Global.AngleGrass_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -315));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // AngleGrass_2down
            case 45:
                // AngleGrass_2 turned -45°.
                temp = Instantiate(Global.AngleGrass_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -45));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // AngleGrass_3up
            case 46:
                // AngleGrass_3 turned -315°.
                temp = Instantiate(Global.AngleGrass_3, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -315));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // AngleGrass_3down
            case 47:
                // AngleGrass_3 turned -45°.
                temp = Instantiate(Global.AngleGrass_3, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -45));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // AngleFlower_1up
            case 48:
                // Angled flowers follow the same -315° and -45° pair as the angled grass.
                temp = Instantiate(Global.AngleFlower_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -315));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // AngleFlower_1down
            case 49:
                temp = Instantiate(Global.AngleFlower_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -45));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // CliffRock_1
            case 50:
                // Cliff rock variant; scenery only.
                temp = Instantiate(Global.CliffRock_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // CliffGrass_1
            case 51:
                // Cliff grass unflipped; code 52 mirrors it.
                temp = Instantiate(Global.CliffGrass, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // CliffGrass_1_flip
            case 52:
                temp = Instantiate(Global.CliffGrass, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                // A negative X scale mirrors the cliff grass left to right.
                temp.localScale = new Vector3(-1, 1, 1);
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Birds1
            case 53:
                // The scale is set explicitly to (1, 1, 1) for both bird codes.
                temp = Instantiate(Global.Birds1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.localScale = new Vector3(1, 1, 1);
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Birds2
            case 54:
                // Second bird group, also set to unit scale.
                temp = Instantiate(Global.Birds2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.localScale = new Vector3(1, 1, 1);
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // Magnet
            case 55:
                // The magnet is a reset object with no link wiring here.
                temp = Instantiate(Global.Magnet, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;


                gMapObjects.Add(temp.gameObject);
                break;

            // Shield
            case 56:
                // The shield is a reset object with no link wiring here.
                temp = Instantiate(Global.Shield, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;


                gMapObjects.Add(temp.gameObject);
                break;

            // RestoreGravity
            case 57:
                // The restore-gravity pickup is a reset object.
                temp = Instantiate(Global.RestoreGravity, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetHorizontalRight
            case 58:
                // Codes 58 to 61 are water jets that start running. Codes 63 to 66 reuse the same
                // four prefabs but start switched off.
                temp = Instantiate(Global.WaterJet_Horizontal_Right, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                // Jets are reset objects, so the method returns true for them.
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                // Link wiring happens only in the three play modes. In edit mode the jet is placed
                // but never registered with triggerMap.
                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // Reads the links of the first record in this cell whose type equals the code.
                    // Each link whose type is WarpHole or WaterOrbB leads to its own
                    // triggerMap.add call; a jet with matching links 4 and 9 is registered twice,
                    // once under each id.
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                // The jet is added to gMapObjects only after its links have been registered.
                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetHorizontalLeft
            case 59:
                // Left-facing running jet, wired exactly like code 58.
                temp = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                // Only play modes register the jet's links.
                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetVerticalUp
            case 60:
                // Upward running jet, wired like code 58.
                temp = Instantiate(Global.WaterJet_Vertical_Up, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetVerticalDown
            case 61:
                // Downward running jet, wired like code 58.
                temp = Instantiate(Global.WaterJet_Vertical_Down, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);
                break;
            // WaterOrb
            case 62:
                // The water orb sits at z -1, further forward than the jets at z 0.
                temp = Instantiate(Global.WaterOrb, new Vector3(x, y, -1), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                // Orbs are wired only in play modes.
                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // Orbs register under their own record id with the extra true argument, unlike
                    // jets, which register under the ids of their links. The id is also appended
                    // to the name, so id 12 gives "<prefab name>(Clone)_62_12".
                    int tempId = currentCell.Objects.Find(o => o.type == item).id;
                    triggerMap.add(temp.gameObject, tempId, true);
                    temp.name = temp.name + "_" + tempId;
                }

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetHorizontalRight
            case 63:
                // Starts an off horizontal jet from the same prefab as code 58.
                temp = Instantiate(Global.WaterJet_Horizontal_Right, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                // In play modes the jet registers its links and then goes through the switched-off
                // setup below.
                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }


                    // Disables the jet's root BoxCollider2D in its off state.
                    temp.GetComponent<BoxCollider2D>().enabled = false;
                    // Each off jet gets a random particle size between 1.6 and 2.6, so no two look
                    // the same.
                    temp.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    // Turns off the JetTrigger child's collider and turns on JetTriggerOff's,
                    // which switches the jet to its off-state trigger.
                    temp.transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    temp.transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    // Zeroes emission on the bubble and force-direction particles so the off jet
                    // shows none of them.
                    temp.transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }
                // This line sits outside the mode check, so the main WaterJet stream is silenced
                // in every mode, including the editor. In edit mode it is the only change made to
                // an off jet.
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;


                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetHorizontalLeft
            case 64:
                // Off variant of the left-facing jet, set up the same way as code 63.
                temp = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }

                    // Same off-state collider and particle setup as code 63.
                    temp.GetComponent<BoxCollider2D>().enabled = false;
                    temp.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    temp.transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    temp.transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    temp.transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }
                // The WaterJet stream is silenced in all modes.
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetVerticalUp
            case 65:
                // Off variant of the upward jet.
                temp = Instantiate(Global.WaterJet_Vertical_Up, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                    // Off-state setup for the upward jet.
                    temp.GetComponent<BoxCollider2D>().enabled = false;
                    temp.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    temp.transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    temp.transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    temp.transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetVerticalDown
            case 66:
                // Off variant of the downward jet.
                temp = Instantiate(Global.WaterJet_Vertical_Down, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }

                    // Off-state setup for the downward jet.
                    temp.GetComponent<BoxCollider2D>().enabled = false;
                    temp.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    temp.transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    temp.transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    temp.transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }
                // The WaterJet stream is silenced in all modes.
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterOrb
            case 67:
                // Second orb kind, built from WaterOrb2 and placed at z -1 like code 62.
                temp = Instantiate(Global.WaterOrb2, new Vector3(x, y, -1), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // Registered under its own record id with true, and the id is appended to the
                    // name, the same as code 62.
                    int tempId = currentCell.Objects.Find(o => o.type == item).id;
                    triggerMap.add(temp.gameObject, tempId, true);
                    temp.name = temp.name + "_" + tempId;
                }

                gMapObjects.Add(temp.gameObject);
                break;

            // Red Star
            case 68:
                // The red star is a reset object with no extra wiring.
                temp = Instantiate(Global.RedStar, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                gMapObjects.Add(temp.gameObject);
                break;

            // Black Star
            case 69:
                // The black star prefab has children named BlackStar and Star, which are renamed
                // below.
                temp = Instantiate(Global.BlackStar, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;
                // Appends the code to the BlackStar child's name, for example giving "<child
                // name>_69".
                Transform blackStarChild = temp.FindChild("BlackStar");
                blackStarChild.name = blackStarChild.name + "_" + item;
                Transform starChild = temp.FindChild("Star");
                // Gives the Star child the same "(Clone)_<code>" suffix that a top-level
                // Instantiate produces, so it reads like an instantiated star of code 69.
                starChild.name = starChild.name + "(Clone)_" + item;
                // Sets the black star's type to Single before any linking takes place.
                temp.GetComponent<BlackStar>().setType((int)BlackStar.Type.Single);

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // In play modes the black star registers with id -1 and the BlackStar link
                    // type as an int, rather than with a record id.
                    triggerMap.add(temp.gameObject, -1, (int)Link.LinkType.BlackStar);
                }

                // In edit mode a black star behaves like case 3. In link mode its renderers are
                // lifted 25 sorting steps; otherwise StarCount drops by one. Here an if/else is
                // used instead of an early break.
                if (Global.nMode == Global.Mode.MapEditor_Edit)
                {
                    if (MapEditor.mapEditor.bLinkMode)
                    {
                        // Raises every child SpriteRenderer by 25, for example from 10 to 35.
                        SpriteRenderer[] sptRenderers = temp.GetComponentsInChildren<SpriteRenderer>();
                        foreach (var renderer in sptRenderers)
                        {
                            renderer.sortingOrder += 25;
                        }
                        // Particle renderers get the same +25.
                        ParticleSystemRenderer[] particleRenderers = temp.GetComponentsInChildren<ParticleSystemRenderer>();
                        foreach (var renderer in particleRenderers)
                        {
                            renderer.sortingOrder += 25;
                        }
                    }
                    else
                    {
                        // Outside link mode a black star counts down StarCount just like a regular
                        // star.
                        MapEditor.mapEditor.StarCount -= 1;
                    }
                }

                gMapObjects.Add(temp.gameObject);
                break;

            // Bar
            case 70:
                // The white bar codes 70 to 73 share one prefab, turned 0°, 90°, 45° and 135°.
                temp = Instantiate(Global.WhiteBar, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                // Bars are wired only in play modes.
                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // Bars register only for links of type BarOrb, with one triggerMap.add call
                    // per matching link.
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.BarOrb)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);

                break;

            // Bar up
            case 71:
                // White bar turned 90°.
                temp = Instantiate(Global.WhiteBar, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 90));
                temp.name = temp.name + "_" + item;

                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.BarOrb)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);

                break;

            // Bar upLeft
            case 72:
                // White bar turned 45°.
                temp = Instantiate(Global.WhiteBar, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 45));
                temp.name = temp.name + "_" + item;

                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.BarOrb)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);

                break;
            // Bar upRight
            case 73:
                // White bar turned 135°.
                temp = Instantiate(Global.WhiteBar, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 135));
                temp.name = temp.name + "_" + item;

                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.BarOrb)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);

                break;
            // YellowBar
            case 74:
                // The yellow bar codes 74 to 77 use the same four rotations as the white bars.
                // Their name gets the current bCloneBars count, which is the index of the entry
                // added just below, so the first yellow bar ends in "_74_0".
                temp = Instantiate(Global.YellowBar, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item + "_" + bCloneBars.Count;

                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                // Every yellow bar adds one false entry. Naming must stay before this Add, or the
                // suffix and the index would be off by one.
                bCloneBars.Add(false);

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // Yellow bars are wired to BarOrb links just like the white bars.
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.BarOrb)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);
                break;
            // YellowBuar up
            case 75:
                // Yellow bar turned 90°, indexed into bCloneBars like code 74.
                temp = Instantiate(Global.YellowBar, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 90));
                temp.name = temp.name + "_" + item + "_" + bCloneBars.Count;

                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                bCloneBars.Add(false);

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.BarOrb)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);
                break;
            // YellowBar upLeft
            case 76:
                // Yellow bar turned 45°.
                temp = Instantiate(Global.YellowBar, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 45));
                temp.name = temp.name + "_" + item + "_" + bCloneBars.Count;

                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                bCloneBars.Add(false);

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.BarOrb)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);

                break;
            // YellowBar upRight
            case 77:
                // Yellow bar turned 135°.
                temp = Instantiate(Global.YellowBar, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 135));
                temp.name = temp.name + "_" + item + "_" + bCloneBars.Count;

                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                bCloneBars.Add(false);

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.BarOrb)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);

                break;
            // Bar Orb
            case 78:
                // The bar orb sits at z -1 like the water orbs.
                temp = Instantiate(Global.BarOrb, new Vector3(x, y, -1), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    // Registers under its own id with true and appends that id to the name, for
                    // example "<prefab name>(Clone)_78_5" for id 5.
                    int tempId = currentCell.Objects.Find(o => o.type == item).id;
                    triggerMap.add(temp.gameObject, tempId, true);
                    temp.name = temp.name + "_" + tempId;
                }

                gMapObjects.Add(temp.gameObject);
                break;

            // CrackedBrick
            case 79:
                // Both cracked-brick codes share one prefab. Here the type is set to Normal, while
                // code 80 sets TwoTouchs. Unlike the plain brick, cracked bricks are reset
                // objects.
                temp = Instantiate(Global.BrickCracked, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.GetComponent<BrickCrack>().setType((int)BrickCrack.Type.Normal);
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);

                break;

            // CrackedBrick2
            case 80:
                // Same cracked-brick prefab, set to the TwoTouchs type.
                temp = Instantiate(Global.BrickCracked, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.GetComponent<BrickCrack>().setType((int)BrickCrack.Type.TwoTouchs);
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);

                break;

            // Revive point
            case 81:
                // The revive point is a reset object.
                temp = Instantiate(Global.ReviveStar, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;
                gMapObjects.Add(temp.gameObject);

                break;
            // CeilingGrass_1
            case 82:
                // Codes 82 to 126 are more scenery: ceiling plants, cliffs, coral, light flowers,
                // rocks, roots, sea rocks, seaweed, shells and rounded diagonal pieces. Each is
                // placed unrotated with no Destroy flag, so it returns false.
                temp = Instantiate(Global.CeilingGrass_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // CeilingGrass_2
            case 83:
                temp = Instantiate(Global.CeilingGrass_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;

            // CeilingSeaWeed
            case 84:
                // Ceiling seaweed; scenery only.
                temp = Instantiate(Global.CeilingSeaWeed, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // CliffRock_2
            case 85:
                temp = Instantiate(Global.CliffRock_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Coral_1
            case 86:
                // Coral variants 86 to 92 are placed one per code with no extra setup.
                temp = Instantiate(Global.Coral_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Coral_2
            case 87:
                temp = Instantiate(Global.Coral_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Coral_3
            case 88:
                temp = Instantiate(Global.Coral_3, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Coral_4
            case 89:
                temp = Instantiate(Global.Coral_4, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Coral_5
            case 90:
                temp = Instantiate(Global.Coral_5, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Coral_6
            case 91:
                temp = Instantiate(Global.Coral_6, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Coral_7
            case 92:
                temp = Instantiate(Global.Coral_7, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // LightFlower_1
            case 93:
                // Light flower variants; scenery only.
                temp = Instantiate(Global.LightFlower_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // LightFlower_2
            case 94:
                temp = Instantiate(Global.LightFlower_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // LightFlower_3
            case 95:
                temp = Instantiate(Global.LightFlower_3, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Rock_3
            case 96:
                // Further rock variants; scenery only.
                temp = Instantiate(Global.Rock_3, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Rock_4
            case 97:
                temp = Instantiate(Global.Rock_4, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Rock_5
            case 98:
                temp = Instantiate(Global.Rock_5, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Root_1
            case 99:
                // Root pieces; scenery only.
                temp = Instantiate(Global.Root_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Root_2
            case 100:
                temp = Instantiate(Global.Root_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Root_Grass_1
            case 101:
                temp = Instantiate(Global.Root_Grass_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Sea_Rock_1
            case 102:
                // Sea rock variants; scenery only.
                temp = Instantiate(Global.Sea_Rock_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Sea_Rock_2
            case 103:
                temp = Instantiate(Global.Sea_Rock_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Sea_Rock_3
            case 104:
                temp = Instantiate(Global.Sea_Rock_3, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Sea_Rock_4
            case 105:
                temp = Instantiate(Global.Sea_Rock_4, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // SeaWeed_1
            case 106:
                // Seaweed variants 106 to 111; scenery only.
                temp = Instantiate(Global.SeaWeed_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // SeaWeed_2
            case 107:
                temp = Instantiate(Global.SeaWeed_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // SeaWeed_3
            case 108:
                temp = Instantiate(Global.SeaWeed_3, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // SeaWeed_4
            case 109:
                temp = Instantiate(Global.SeaWeed_4, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // SeaWeed_5
            case 110:
                temp = Instantiate(Global.SeaWeed_5, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // SeaWeed_6
            case 111:
                temp = Instantiate(Global.SeaWeed_6, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Shattered_Rock_1
            case 112:
                // Shattered rock variants; scenery only.
                temp = Instantiate(Global.Shattered_Rock_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Shattered_Rock_2
            case 113:
                temp = Instantiate(Global.Shattered_Rock_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Shattered_Rock_3
            case 114:
                temp = Instantiate(Global.Shattered_Rock_3, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Shattered_Rock_4
            case 115:
                temp = Instantiate(Global.Shattered_Rock_4, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // ShellFish_1
            case 116:
                // Shellfish; scenery only.
                temp = Instantiate(Global.ShellFish_1, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // ShellFish_2
            case 117:
                temp = Instantiate(Global.ShellFish_2, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Star_Rock
            case 118:
                // Star rock; scenery only.
                temp = Instantiate(Global.Star_Rock, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Diagonal_Round_DownLeft
            case 119:
                // The rounded diagonal pieces each have their own prefab, placed unrotated.
                temp = Instantiate(Global.Diagonal_Round_DownLeft, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Diagonal_Round_DownRight
            case 120:
                temp = Instantiate(Global.Diagonal_Round_DownRight, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Diagonal_Round_UpLeft
            case 121:
                temp = Instantiate(Global.Diagonal_Round_UpLeft, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Diagonal_Round_UpRight
            case 122:
                temp = Instantiate(Global.Diagonal_Round_UpRight, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Diagonal_InRound_DownLeft
            case 123:
                // The inward-rounded diagonal pieces, also one prefab per direction.
                temp = Instantiate(Global.Diagonal_InRound_DownLeft, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Diagonal_InRound_DownRight
            case 124:
                temp = Instantiate(Global.Diagonal_InRound_DownRight, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Diagonal_InRound_UpLeft
            case 125:
                temp = Instantiate(Global.Diagonal_InRound_UpLeft, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // Diagonal_InRound_UpRight
            case 126:
                temp = Instantiate(Global.Diagonal_InRound_UpRight, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 0));
                temp.name = temp.name + "_" + item;

                gMapObjects.Add(temp.gameObject);
                break;
            // WaterJetDiagonalRightUp
            case 127:
                // The diagonal jets 127 to 134 all reuse the left-facing horizontal jet and turn
                // it 45°, -45°, -135° or 135°. Their name is replaced outright rather than
                // appended, so it has no "(Clone)" part and reads "WaterJetDiagonal_127".
                temp = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 45));
                temp.name = "WaterJetDiagonal_" + item;
                // startRotation is in radians, and 0.7853982 is 45°. The ForceDirection and
                // WaterJet children get opposite signs, +45° and -45° here.
                temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = 0.7853982f;
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = -0.7853982f;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                // Diagonal jets register WarpHole and WaterOrbB links the same way as the straight
                // jets.
                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetDiagonalRightDown
            case 128:
                // Jet turned -45°. The two child rotations swap signs compared with code 127.
                temp = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -45));
                temp.name = "WaterJetDiagonal_" + item;
                // ForceDirection gets -45° and WaterJet gets +45°.
                temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = -0.7853982f;
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = 0.7853982f;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetDiagonalLeftDown
            case 129:
                // Jet turned -135°.
                temp = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -135));
                temp.name = "WaterJetDiagonal_" + item;
                // 2.3561945 radians is 135°. ForceDirection gets -135° and WaterJet gets +135°.
                temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = -2.3561945f;
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = 2.3561945f;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetDiagonalLeftUp
            case 130:
                // Jet turned 135°.
                temp = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 135));
                temp.name = "WaterJetDiagonal_" + item;
                // ForceDirection gets +135° and WaterJet gets -135°.
                temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = 2.3561945f;
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = -2.3561945f;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                }

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetDiagonalRightUp (off)
            case 131:
                // Codes 131 to 134 repeat the four diagonal jets but start switched off, combining
                // the diagonal setup with the off setup from code 63.
                temp = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 45));
                temp.name = "WaterJetDiagonal_" + item;
                temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = 0.7853982f;
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = -0.7853982f;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                // In play modes the jet registers its links and then applies the off setup.
                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                    // Disables the root collider, picks a random size between 1.6 and 2.6, and
                    // swaps JetTrigger for JetTriggerOff.
                    temp.GetComponent<BoxCollider2D>().enabled = false;
                    temp.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    temp.transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    temp.transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    // Zeroes emission on the bubble and force-direction particles.
                    temp.transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }
                // Silences the WaterJet stream in every mode.
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetDiagonalRightDown (off)
            case 132:
                // Off diagonal jet turned -45°.
                temp = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -45));
                temp.name = "WaterJetDiagonal_" + item;
                temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = -0.7853982f;
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = 0.7853982f;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }

                    // Same off-state setup as code 131.
                    temp.GetComponent<BoxCollider2D>().enabled = false;
                    temp.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    temp.transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    temp.transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    temp.transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }

                // WaterJet emission is zeroed in all modes.
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetDiagonalLeftDown (off)
            case 133:
                // Off diagonal jet turned -135°.
                temp = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3(x, y, 0), Quaternion.Euler(0, 0, -135));
                temp.name = "WaterJetDiagonal_" + item;
                temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = -2.3561945f;
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = 2.3561945f;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }
                    // Off-state setup for this rotation.
                    temp.GetComponent<BoxCollider2D>().enabled = false;
                    temp.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    temp.transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    temp.transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    temp.transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }

                // WaterJet emission is zeroed in all modes.
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;
                gMapObjects.Add(temp.gameObject);
                break;

            // WaterJetDiagonalLeftUp (off)
            case 134:
                // Off diagonal jet turned 135°.
                temp = Instantiate(Global.WaterJet_Horizontal_Left, new Vector3(x, y, 0), Quaternion.Euler(0, 0, 135));
                temp.name = "WaterJetDiagonal_" + item;
                temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().startRotation = 2.3561945f;
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().startRotation = -2.3561945f;
                bIsObject = temp.GetComponent<Destroy>().bIsObject = true;

                if (Global.nMode == Global.Mode.Default || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
                {
                    foreach (var link in currentCell.Objects.Find(o => o.type == item).linkedObjects)
                    {
                        if (link.type == (int)Link.LinkType.WarpHole || link.type == (int)Link.LinkType.WaterOrbB)
                            triggerMap.add(temp.gameObject, link.id);
                    }

                    // Off-state setup for this rotation.
                    temp.GetComponent<BoxCollider2D>().enabled = false;
                    temp.GetComponent<ParticleSystem>().startSize = UnityEngine.Random.Range(1.6f, 2.6f);
                    temp.transform.FindChild("JetTrigger").GetComponent<BoxCollider2D>().enabled = false;
                    temp.transform.FindChild("JetTriggerOff").GetComponent<BoxCollider2D>().enabled = true;
                    temp.transform.FindChild("NearBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("JetBubble").GetComponent<ParticleSystem>().emissionRate = 0;
                    temp.transform.FindChild("ForceDirection").GetComponent<ParticleSystem>().emissionRate = 0;
                }

                // WaterJet emission is zeroed in all modes.
                temp.transform.FindChild("WaterJet").GetComponent<ParticleSystem>().emissionRate = 0;

                gMapObjects.Add(temp.gameObject);
                break;

        }

        // Runs after every placement in edit mode. That includes unknown codes that placed nothing
        // and stars that left the switch early.
        if (Global.nMode == Global.Mode.MapEditor_Edit)
        {
            MapEditor.mapEditor.SetObjectHistory();
        }

        // Returns true only for the types that set bIsObject on their Destroy component, and false
        // for scenery, plain and sloped bricks, and unknown codes.
        return bIsObject;
    }
}
