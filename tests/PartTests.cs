/*
 * Builds small scenes by hand in an empty scene and checks parts of the game one at a time: lap
 * and finish handling in RankingScript, ColliderUtils' inside test, DebugUtils' drawing and
 * StringUtils' vector text.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using WaterBuoyancy;
using Xunit;

public class PartTests
{
    static BoxCollider Box(string name, Vector3 position, Vector3 size, bool trigger = false)
    {
        var box = new GameObject(name).AddComponent<BoxCollider>();
        box.transform.position = position;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static void EmptyScene()
    {
        // Scene slot 2 gets a builder that adds nothing, so the load puts no objects of its own
        // into the scene the test then fills.
        Engine.Scenes[2] = () => { };
        Engine.LoadScene(2);
    }

    [Fact]
    public void RankingScriptCountsALapAfterHalfwayAndStopsAtTheFinishOnItsLastLap()
    {
        EmptyScene();
        PlayerPrefs.SetInt("Lap", 1);
        var path = new GameObject("Path");
        // Eight waypoints lie on a circle of radius 30, 45 degrees apart, turning from z toward x:
        // Point0 is at (0, 0, 30), Point2 at (30, 0, 0) and Point4 at (0, 0, -30). The car starts
        // at Point0.
        for (int i = 0; i < 8; i++)
        {
            var point = new GameObject("Point" + i);
            point.transform.parent = path.transform;
            point.transform.position = new Vector3(30 * (float)Math.Sin(i * Math.PI / 4), 0, 30 * (float)Math.Cos(i * Math.PI / 4));
        }
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
        BoxCollider finish = Box("Finish", new Vector3(0, 2, 100), new Vector3(4, 4, 4), true);
        finish.tag = "Finish";
        GameObject car = Box("Car", new Vector3(0, 0, 30), new Vector3(2, 1.5f, 4)).gameObject;
        var controller = car.AddComponent<RCC_CarControllerV3>();
        var ranking = car.AddComponent<RankingScript>();
        ranking.waypointContainer = path;
        ranking.Lap = new GameObject("Lap").AddComponent<Text>();
        ranking.GameOverCollider = new GameObject("GameOver");
        ranking.GetWaypoints();

        Action<int[]> visit = points =>
        {
            foreach (int i in points)
            {
                Vector3 waypoint = path.transform.GetChild(i).position;
                // The car is put 3 units outward from each waypoint, along its radius. At Point7
                // the expected waypoint is 0, not 7.
                Game.Put(car, waypoint + waypoint.normalized * 3);
                Assert.Equal(i == 7 ? 0 : i, ranking.currentWaypoint);
            }
        };
        // Going from 1 straight to 7, without passing the far side of the circle, counts no lap.
        // Crossing the finish then leaves the engine running.
        visit(new[] { 1, 7 });
        Assert.Equal(0, ranking.currentLap);
        Game.Put(car, finish.transform.position);
        Assert.True(controller.engineRunning);
        // This time the car passes waypoints 4 and 5, halfway round the eight, so a lap counts and
        // the text shows 2. With Lap stored as 1, the next finish stops the engine and turns on
        // GameOver.
        visit(new[] { 1, 4, 5, 7 });
        Assert.Equal(1, ranking.currentLap);
        Assert.Equal("2", ranking.Lap.text);
        Game.Put(car, finish.transform.position);
        Assert.False(controller.engineRunning);
        Assert.True(ranking.GameOverCollider.activeSelf);
    }

    [Fact]
    public void APointIsInsideABoxOnlyWhenTheRayToItsCentreMeetsNoOtherBoxFirst()
    {
        EmptyScene();
        BoxCollider box = Box("Box", Vector3.zero, new Vector3(2, 2, 2));
        Bounds bounds = box.bounds;
        // The box spans -1 to 1 on each axis, so x 0.5 lies inside and x 2.5 outside. "Between"
        // covers x 1.6 to 1.8, on the line from 2.5 to the centre, and with it in place the same
        // point is reported inside.
        Assert.True(ColliderUtils.IsPointInsideCollider(new Vector3(0.5f, 0, 0), box, ref bounds));
        Assert.False(ColliderUtils.IsPointInsideCollider(new Vector3(2.5f, 0, 0), box, ref bounds));
        Box("Between", new Vector3(1.7f, 0, 0), new Vector3(0.2f, 2, 2));
        Assert.True(ColliderUtils.IsPointInsideCollider(new Vector3(2.5f, 0, 0), box, ref bounds));
    }

    [Fact]
    public void DrawPointDrawsACrossOfThreeLines()
    {
        // The output is caught from the console, and the console is put back before the assertion.
        // Each line runs 0.1 either side of the point along one axis, with the coordinates written
        // to one decimal place.
        TextWriter console = Console.Out;
        var written = new StringWriter();
        Console.SetOut(written);
        DebugUtils.DrawPoint(1, 2, 3);
        Console.SetOut(console);
        Assert.Equal(new[]
        {
            "line (0.9, 2.0, 3.0) to (1.1, 2.0, 3.0) RGBA(1.000, 1.000, 1.000, 1.000)",
            "line (1.0, 1.9, 3.0) to (1.0, 2.1, 3.0) RGBA(1.000, 1.000, 1.000, 1.000)",
            "line (1.0, 2.0, 2.9) to (1.0, 2.0, 3.1) RGBA(1.000, 1.000, 1.000, 1.000)",
        }, written.ToString().TrimEnd().Split(Environment.NewLine));
    }

    [Fact]
    public void Vector3ToStringWritesThreeDecimals()
    {
        // Writes three decimals, where Vector3.ToString writes one.
        Assert.Equal("(1.000, -2.500, 0.125)", StringUtils.Vector3ToString(new Vector3(1, -2.5f, 0.125f)));
    }
}
