/*
 * Checks the scene-dressing scripts: a spinning object, a flickering light, three billboard
 * variants, bunnies that spawn on a meadow, rest and then wander, and a controller that pushes
 * rigid bodies. Each test builds its objects on a fresh scene, runs frames of 0.1 s, and checks
 * transforms or values. Near compares vectors to within 0.001. Bunny tests lean on the stub's
 * collider bounds: a unit cube scaled by localScale around the position, so a meadow scaled 20
 * spans -10 to 10 in x and z and has its top at y 0.5.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class SceneryTests
{
    static void Near(Vector3 expected, Vector3 actual) => Assert.InRange(Vector3.Distance(expected, actual), 0f, 0.001f);

    [Fact]
    public void ObjectTurnsAtRotationSpeed()
    {
        New();
        var rotate = Add<RotateObject>("Windmill");
        // 36 frames are 3.6 s. Ending with forward at -z means a half turn from +z, which fits 50
        // degrees a second (180 / 3.6), or that plus whole turns.
        Frames(36);
        Near(new Vector3(0, 0, -1), rotate.transform.forward);
    }

    [Fact]
    public void FireLightFlickersWithinItsRanges()
    {
        New();
        var fire = Add<Light>("Fire").gameObject.AddComponent<Script_FireLight>();
        var light = fire.GetComponent<Light>();
        // Each of 50 frames checks the light stays inside its intensity range and a warm colour:
        // full red, green 0.3 to 0.5, blue up to 0.2.
        var seen = Enumerable.Range(0, 50).Select(_ =>
        {
            Frames(1);
            Assert.InRange(light.intensity, fire.minIntensity, fire.maxIntensity);
            Assert.Equal(1f, light.color.r);
            Assert.InRange(light.color.g, 0.3f, 0.5f);
            Assert.InRange(light.color.b, 0f, 0.2f);
            return (light.intensity, light.color.g);
        }).ToArray();
        // More than 40 distinct values out of 50 mean intensity and green change almost every
        // frame. The spread check below keeps the flicker between 0.1 and 0.4 wide.
        Assert.True(seen.Select(s => s.intensity).Distinct().Count() > 40);
        Assert.True(seen.Select(s => s.g).Distinct().Count() > 40);
        Assert.InRange(seen.Max(s => s.intensity) - seen.Min(s => s.intensity), 0.1f, 0.4f);
    }

    [Fact]
    public void BillboardsTurnTowardTheCamera()
    {
        New();
        // The "MainCamera" tag makes this the main camera. The Blender variant is instead given
        // the other camera directly.
        var main = Add<Camera>("Main camera", "MainCamera");
        main.transform.position = new Vector3(0, 10, 10);
        var other = Add<Camera>("Other camera");
        other.transform.position = new Vector3(10, 0, 0);
        var sprite = Add<Script_Bilboarding>("Sprite");
        var blender = Add<Script_Billborading_Blender>("Blender");
        blender.targetCamera = other;
        var upright = Add<Script_Bliboradingz>("Upright");
        upright.transform.position = new Vector3(0, 0, 5);
        Frames(1);

        // From the origin the main camera lies along (0,1,1); the sprite's local up is expected to
        // point there.
        Near(new Vector3(0, 1, 1).normalized, sprite.transform.rotation * Vector3.up);
        // The camera is at +x, and the Blender billboard's local right is expected to point the
        // opposite way, (-1,0,0).
        Near(new Vector3(-1, 0, 0), blender.transform.rotation * Vector3.right);
        // Seen from (0,0,5), the camera at (0,10,10) lies straight ahead along +z once height is
        // ignored. The upright billboard turns only about y: its right axis points at +z and its
        // up stays world up.
        Near(new Vector3(0, 0, 1), upright.transform.rotation * Vector3.right);
        Near(Vector3.up, upright.transform.rotation * Vector3.up);

        // Straight above, the upright one keeps its rotation.
        main.transform.position = new Vector3(0, 10, 5);
        Frames(1);
        Near(new Vector3(0, 0, 1), upright.transform.rotation * Vector3.right);
    }

    static Script_zajecilouka Meadow(int bunnies)
    {
        var meadow = Add<Script_zajecilouka>("Meadow");
        meadow.gameObject.AddComponent<BoxCollider>();
        // Scale 20 gives the meadow bounds of -10 to 10 in x and z, with its top face at y 0.5,
        // where bunnies stand.
        meadow.transform.localScale = new Vector3(20, 1, 20);
        meadow.bunnyCount = bunnies;
        meadow.bunnyPrefab = Prefab("Bunny");
        meadow.bunnyPrefab.AddComponent<Animator>();
        meadow.bunnyPrefab.AddComponent<Script_zajici>();
        return meadow;
    }

    [Fact]
    public void BunniesRestThenWalkTheMeadow()
    {
        New();
        Meadow(3);
        Frames(1);
        var bunnies = GameObject.FindGameObjectsWithTag("Bunny").Select(b => b.transform).ToArray();
        Assert.Equal(3, bunnies.Length);
        var start = bunnies.Select(b => b.position).ToArray();
        // Bunnies stand on the meadow's top face, y 0.5, inside its x range.
        Assert.All(start, p => Assert.Equal(0.5f, p.y));
        Assert.All(start, p => Assert.InRange(p.x, -10f, 10f));
        // Two seconds in all (1 + 19 frames) and no bunny has moved or set isMoving, so they rest
        // first.
        Frames(19);
        Assert.All(bunnies, b => Assert.False(b.GetComponent<Animator>().GetBool("isMoving")));
        Assert.Equal(start, bunnies.Select(b => b.position));

        // Walking, each turns at most 120 degrees a second and stays on the ground, until it arrives.
        var arrived = new bool[3];
        var walked = new bool[3];
        for (int frame = 0; frame < 600; frame++)
        {
            var rotations = bunnies.Select(b => b.rotation).ToArray();
            Frames(1);
            for (int i = 0; i < 3; i++)
            {
                // At 120 degrees a second, a 0.1 s frame allows 12 degrees; the extra 0.01 absorbs
                // rounding.
                Assert.InRange(Quaternion.Angle(rotations[i], bunnies[i].rotation), 0f, 12.01f);
                Assert.Equal(0.5f, bunnies[i].position.y, 3);
                bool moving = bunnies[i].GetComponent<Animator>().GetBool("isMoving");
                walked[i] |= moving;
                // A bunny counts as arrived once it has walked and then stopped; 600 frames (60 s)
                // give each time to do so.
                arrived[i] |= walked[i] && !moving;
            }
        }
        Assert.All(arrived, Assert.True);
        Assert.All(bunnies, b => Assert.InRange(b.position.x, -10.5f, 10.5f));

        // A target inside the turning circle, 0.5 to the side, is reached too.
        New();
        // Shrinking the meadow to almost nothing puts every walk target at about the origin.
        Meadow(1).transform.localScale = new Vector3(0.001f, 1, 0.001f);
        Frames(1);
        var bunny = GameObject.FindGameObjectWithTag("Bunny").transform;
        // The bunny is put 0.5 to the side of that target, too close to reach by turning at the
        // capped rate while walking straight on.
        bunny.position = new Vector3(0.5f, 0.5f, 0);
        Frames(60);
        Assert.InRange(Vector3.Distance(new Vector3(0, 0.5f, 0), bunny.position), 0f, 0.3f);
        Assert.False(bunny.GetComponent<Animator>().GetBool("isMoving"));
    }

    [Fact]
    public void BunniesAvoidWhatLiesOnTheMeadow()
    {
        New();
        Meadow(10);
        var rock = Add<BoxCollider>("Rock");
        rock.transform.position = new Vector3(-5, 1, 0);
        // The rock spans x -10 to 0 and z -10 to 10, covering the west half of the meadow, so
        // every one of the ten bunnies must spawn at x 0 to 10.
        rock.transform.localScale = new Vector3(10, 1, 20);
        Frames(1);
        Assert.All(GameObject.FindGameObjectsWithTag("Bunny"), b => Assert.InRange(b.transform.position.x, 0f, 10f));

        New();
        var meadow = Meadow(2);
        meadow.transform.position = new Vector3(3, 0, 4);
        rock = Add<BoxCollider>("Rock");
        rock.transform.position = new Vector3(3, 1, 4);
        // This rock covers the whole meadow. With no free spot, each bunny is expected exactly at
        // the meadow's own position (3,0,4), not on its top face.
        rock.transform.localScale = new Vector3(30, 1, 30);
        Frames(1);
        Assert.All(GameObject.FindGameObjectsWithTag("Bunny"), b => Assert.Equal(new Vector3(3, 0, 4), b.transform.position));
    }

    [Fact]
    public void ControllerPushesBodiesInItsLayers()
    {
        New();
        var push = Add<BasicRigidBodyPush>("Player");
        push.canPush = true;
        // Only layer 8 is pushable.
        push.pushLayers = new LayerMask { value = 1 << 8 };
        // Each call builds a fresh box with a Rigidbody and reports a controller hit on it with
        // the given move direction. The returned velocity shows what push, if any, was applied
        // through the stub's AddForce.
        Rigidbody Hit(Vector3 move, bool kinematic = false, int layer = 8)
        {
            var box = Add<BoxCollider>("Box");
            box.gameObject.layer = layer;
            var body = box.gameObject.AddComponent<Rigidbody>();
            body.isKinematic = kinematic;
            push.gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit(box, move));
            return body;
        }

        // The vertical part is dropped and x and z are scaled by 1.1. With mass 1 and the stub's
        // AddForce, the velocity equals the push.
        Near(new Vector3(1.1f, 0, 2.2f), Hit(new Vector3(1, -0.2f, 2)).linearVelocity);
        Assert.Equal(Vector3.zero, Hit(Vector3.right, kinematic: true).linearVelocity);
        Assert.Equal(Vector3.zero, Hit(Vector3.right, layer: 3).linearVelocity);
        // A move going down by 0.5 gives no push, while -0.2 above did; the cut-off lies between
        // them.
        Assert.Equal(Vector3.zero, Hit(new Vector3(1, -0.5f, 0)).linearVelocity);
        push.canPush = false;
        Assert.Equal(Vector3.zero, Hit(Vector3.right).linearVelocity);
    }
}
