/*
 * These tests exercise RTS unit AI: targeting, damage, retreat, patrol, chasing, target priority,
 * following, and two spatial grids. Skirmish clears the scene, adds two opposing commanders and
 * enemies at the given x positions, and returns the Team1 player at the origin. Marker builds
 * trigger-sphere objects for waypoints and patrol points, Named finds an object by name in
 * Scene.Objects, and Names sorts unit names so that grid results can be compared in any order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Scene")]
public class UnitAITests
{
    static RTSUnit Skirmish(params float[] enemyX)
    {
        Scene.Clear();
        Host.Commander("PlayerCommander", "Team1", "Team2");
        Host.Commander("EnemyCommander", "Team2", "Team1");
        // Enemy i sits at z = 2·i, so enemies sharing an x don't overlap.
        for (int i = 0; i < enemyX.Length; i++) Host.Unit("Enemy" + i, "Team2", enemyX[i], 2f * i);
        return Host.Unit("Player", "Team1", 0f, 0f);
    }

    /// <summary>
    /// The sphere is a trigger so that units pass through it and are detected inside its radius.
    /// </summary>
    static T Marker<T>(string name, Vector3 position, float radius) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        SphereCollider trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = radius;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Returns null when no object has that name.
    /// </summary>
    static GameObject Named(string name) { return System.Array.Find(Scene.Objects, g => g.name == name); }

    static void Steps(int n) { for (int i = 0; i < n; i++) Scene.Step(); }

    [Fact]
    public void UnitTargetsTheEnemyInRangeAndDamagesIt()
    {
        RTSUnit player = Skirmish(8f, 40f);
        Steps(150);
        Killable near = Named("Enemy0").GetComponent<Killable>();
        Assert.Equal("Enemy0", player.attackTarget.name);
        Assert.True(near.health < near.maxHealth);
        Assert.Same(player, near.GetComponent<RTSUnit>().attackTarget);
        // Enemy1 at x = 40 is out of reach and keeps its full health of 10.
        Assert.Equal(10, Named("Enemy1").GetComponent<Killable>().health);
    }

    [Fact]
    public void OutnumberedUnitRetreatsUntilItReachesItsSafeZone()
    {
        // Three enemies against one player make it outnumbered. Their autoTarget is turned off so
        // they don't fight back while it retreats.
        RTSUnit player = Skirmish(10f, 10f, 10f);
        RTSWayPoint safe = Marker<RTSWayPoint>("safe", new Vector3(-30f, 0.5f, 0f), 1f);
        safe.neighbours = new RTSWayPoint[0];
        player.safeZone = safe;
        for (int i = 0; i < 3; i++) Named("Enemy" + i).GetComponent<RTSUnit>().autoTarget = false;
        Steps(5);
        Assert.True(player.isRetreating());
        // Steps until the retreat ends, for at most 600 steps. On arrival the unit clears
        // safeZone.
        for (int i = 0; i < 600 && player.isRetreating(); i++) Scene.Step();
        Assert.Null(player.safeZone);
        Assert.True(Vector3.Distance(player.transform.position, safe.transform.position) < 2f);
    }

    [Fact]
    public void PatrollingUnitVisitsItsPointsInOrderThenStops()
    {
        RTSUnit player = Skirmish();
        RTSPatrolPoint[] points = new RTSPatrolPoint[3];
        for (int i = 0; i < 3; i++)
        {
            points[i] = Marker<RTSPatrolPoint>("point" + i, new Vector3(10f * (i + 1), 0.5f, 5f * i), 1f);
            points[i].teamList = new[] { "team1" };
            // Links the points both ways, so point0 leads to point1 and point1 to point2.
            if (i > 0) { points[i].prevNode = points[i - 1]; points[i - 1].nextNode = points[i]; }
        }
        player.wayPoint = points[0];
        List<string> visited = new List<string>();
        for (int i = 0; i < 1000 && player.wayPoint != null; i++)
        {
            // Adds a name only when wayPoint changes, so the list holds each visit once, in order.
            if (visited.Count == 0 || visited[visited.Count - 1] != player.wayPoint.name) visited.Add(player.wayPoint.name);
            Scene.Step();
        }
        Assert.Equal(new[] { "point0", "point1", "point2" }, visited);
        Assert.Null(player.wayPoint);
    }

    [Fact]
    public void HurtUnitRetreatsToItsSafeZoneThoughNotOutnumbered()
    {
        RTSUnit player = Skirmish(10f);
        RTSWayPoint safe = Marker<RTSWayPoint>("safe", new Vector3(-30f, 0.5f, 0f), 1f);
        safe.neighbours = new RTSWayPoint[0];
        player.safeZone = safe;
        // At health 4 the unit retreats even against a single enemy, whose autoTarget is off.
        player.GetComponent<Killable>().health = 4;
        Named("Enemy0").GetComponent<RTSUnit>().autoTarget = false;
        Steps(30);
        Assert.True(player.isRetreating());
        Assert.True(player.transform.position.x < -2f);
    }

    [Fact]
    public void NonChaserDropsATargetThatLeftItsRangeForOneInRange()
    {
        RTSUnit player = Skirmish(10f, 12f);
        player.chaseTarget = false;
        Steps(3);
        Assert.Equal("Enemy0", player.attackTarget.name);
        RTSUnit gone = Named("Enemy0").GetComponent<RTSUnit>();
        // Both the position and currentPost are moved, so the enemy stays out of range after it is
        // moved.
        gone.transform.position = gone.currentPost = new Vector3(30f, 0.5f, 0f);
        Steps(3);
        Assert.Equal("Enemy1", player.attackTarget.name);
    }

    [Fact]
    public void TargetingSphereTakesTheFirstPriorityTypeAndDelistsFromAFullList()
    {
        // maxTargetCount is static, so the finally below restores 100 to keep the limit from
        // leaking into other tests.
        RTSTargetingSphere.maxTargetCount = 2;
        try
        {
            RTSUnit player = Skirmish(8f, 9f);
            Named("Enemy0").GetComponent<RTSUnit>().unitType = "Grunt";
            Named("Enemy1").GetComponent<RTSUnit>().unitType = "Tank";
            player.targetPriorityList = new[] { "Tank", "Grunt" };
            RTSTargetingSphere sphere = player.GetComponentInChildren<RTSTargetingSphere>();
            Steps(2);
            // With the target cleared, TargetCheck picks the Tank because it comes first in the
            // priority list.
            player.attackTarget = null;
            sphere.TargetCheck();
            Assert.Equal("Enemy1", player.attackTarget.name);

            // After Enemy0 is destroyed, TargetCheck removes it and only Enemy1 remains listed.
            Object.Destroy(Named("Enemy0"));
            Steps(1);
            sphere.TargetCheck();
            Assert.Equal(1, sphere.getEnemyCount());
            Assert.Equal("Enemy1", sphere.enemyList[0].name);
        }
        finally { RTSTargetingSphere.maxTargetCount = 100; }
    }

    [Fact]
    public void FollowerPostsWithinItsOffsetOfTheTargetAtItsHeight()
    {
        RTSUnit player = Skirmish();
        RTSUnit leader = Host.Unit("Leader", "Team1", 0f, 20f);
        player.followRandOffset = 2f;
        player.followTarget = leader;
        Steps(2);
        Vector3 offset = player.currentPost - leader.transform.position;
        // The post must lie within ±2 of the leader in x and z, at exactly its height.
        Assert.True(Mathf.Abs(offset.x) <= 2f && Mathf.Abs(offset.z) <= 2f && offset.y == 0f, offset.ToString());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void EnemyBeyondAttackRangeIsTargetedOnlyByAChaser(bool chase)
    {
        RTSUnit player = Skirmish(20f);
        player.chaseTarget = chase;
        // Both the collider radius and the detection distance are raised to 30, so the enemy at x
        // = 20 is seen. Only a chaser takes it as a target.
        player.GetComponentInChildren<RTSTargetingSphere>().GetComponent<SphereCollider>().radius = 30f;
        player.GetComponentInChildren<RTSTargetingSphere>().maxDetectionDistance = 30f;
        Steps(3);
        Assert.Equal(chase, player.attackTarget != null);
    }

    [Fact]
    public void GridListsUnitsByCellAroundACentre()
    {
        RTSUnit player = Skirmish(3f, 12f, 24f);
        player.autoTarget = false;
        // A tiny targeting radius and autoTarget off keep the units idle while the grid is read.
        player.GetComponentInChildren<RTSTargetingSphere>().GetComponent<SphereCollider>().radius = 0.1f;
        MGrid grid = new GameObject("grid").AddComponent<MGrid>();
        grid.gridRefreshInterval = 0.05f;
        Steps(4);
        // Cell (1,0) and its neighbours take in the units at x = 0, 3 and 12. The unit at x = 24
        // sits alone in cell (4,0).
        ArrayList near = grid.GetUnitsOn9Grid(1, 0);
        Assert.Equal(new[] { "Enemy0", "Enemy1", "Player" }, Names(near));
        Assert.Equal(new[] { "Enemy2" }, Names(grid.GetUnitsOnGrid(4, 0)));

        // The stray at x = -12 must not join that 3×3 block, and the destroyed Enemy1 must leave
        // it.
        Host.Unit("Stray", "Team2", -12f, 0f);
        Steps(6);
        Object.Destroy(Named("Enemy1"));
        Steps(6);
        Assert.Equal(new[] { "Enemy0", "Player" }, Names(grid.GetUnitsOn9Grid(1, 0)));
    }

    [Fact]
    public void DictGridListsAUnitOnceInTheCellItMovedTo()
    {
        RTSUnit player = Skirmish();
        MGrid_dict grid = new GameObject("grid").AddComponent<MGrid_dict>();
        grid.gridXCount = grid.gridYCount = 10;
        grid.gridRefreshInterval = 0.05f;
        Steps(10);
        player.transform.position = new Vector3(7f, 0.5f, 2f);
        Steps(10);
        Assert.Empty(grid.GetUnitsOnGrid(0, 0, "Team1"));
        // After moving to x = 7 the player is listed only in cell (1,0) and no longer in (0,0).
        Assert.Equal(new[] { "Player" }, Names(grid.GetUnitsOnGrid(1, 0, "Team1")));
    }

    static string[] Names(ArrayList units)
    {
        List<string> names = new List<string>();
        foreach (GameObject go in units) names.Add(go.name);
        names.Sort();
        return names.ToArray();
    }
}
