/*
 * Drives levels through Host and checks what its scripts do, with 60 screen pixels to a world unit
 * and (400, 300) at the origin. Each test's constructor sends the console to its own sounds writer
 * and loads Level1. Because the stub's AudioSource prints every play as "object plays clip", the
 * tests can search that text for sounds. Tests then place bodies, feed gestures and run seconds,
 * and check positions, sprites, clips and the loaded level. Parallel runs are off because the
 * scene, clock and input are static and shared.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

// Levels made and frames driven by the example's host; 60 screen pixels a world unit, (400, 300) at (0, 0).
public class GameTests {
	StringWriter sounds = new StringWriter();

	public GameTests() {
		// Set before Load, so the "loading level" line lands here too, along with every later
		// play.
		Console.SetOut( sounds );
		Host.Load( "Level1" );
	}

	static T Get<T>( string name ) where T : Component {
		return GameObject.Find( name ).GetComponent<T>();
	}

	/// <summary>
	/// Index follows creation order in Load: 0 at (-1, 1.5), 1 at (-1.5, 0), 2 at (0, -3.7).
	/// </summary>
	static Rigidbody2D Sheep( int i ) {
		return GameObject.scene.FindAll( o => o.name == "Sheep" )[i].GetComponent<Rigidbody2D>();
	}

	[Fact]
	public void TitleShowsTheTutorialThenLoadsTheFirstLevel() {
		Host.Load( "Title" );
		Host.Gesture( "400,300" );
		Assert.Equal( "tutorial", Get<SpriteRenderer>( "Title" ).sprite.name );
		Host.Gesture( "400,300" );
		Assert.Equal( 1, Application.loadedLevel );
	}

	[Fact]
	public void DragLaysThePathAndTheReleaseSendsTheDog() {
		InputHandler path = Get<InputHandler>( "Path" );
		// (100 - 400) / 60 gives x -5, the dog's start, and (400, 300) is (0, 0).
		Host.Gesture( "100,300/400,300" );
		Assert.Equal( 7, path.pathPoints.Count );
		// The line holds twice as many vertices as the path has points, and its last vertex equals
		// the last point.
		Assert.Equal( 14, Get<LineRenderer>( "Path" ).positions.Length );
		Assert.Equal( path.pathPoints[6], Get<LineRenderer>( "Path" ).positions[13] );
		Assert.True( Get<Doge>( "Doge" ).followingPath );
		path.maxPathDistance = 1.5f;
		// (400, 300) to (700, 300) is (0, 0) to (5, 0); with maxPathDistance 1.5 only 3 points are
		// kept, starting at x 0.
		Host.Gesture( "400,300/700,300" );
		Assert.Equal( 3, path.pathPoints.Count );
		Assert.Equal( 0, path.pathPoints[0].x, 3 );
	}

	[Fact]
	public void DogRunsThePathSlowsAtItsEndAndStops() {
		Rigidbody2D dog = Get<Rigidbody2D>( "Doge" );
		// In world units (-5, 0), (-5, 2), then (0, 2): up first, then right.
		Host.Gesture( "100,300/100,420/400,420" );
		Host.Run( 0.5f );
		Assert.InRange( dog.position.x, -5, -4.4f );
		Assert.InRange( dog.position.y, 1, 2 );
		float cruising = dog.velocity.magnitude;
		Host.Run( 1 );
		Assert.InRange( dog.velocity.magnitude, 0.1f, cruising * 0.8f );
		Host.Run( 1.5f );
		Assert.False( Get<Doge>( "Doge" ).followingPath );
		Assert.Equal( 0, dog.velocity.magnitude );
		Assert.InRange( dog.position.x, -1.5f, -0.4f );
	}

	[Fact]
	public void BodyTurnsTowardItsVelocityMovesAlongItsFacingAndSteps() {
		Rigidbody2D sheep = Sheep( 0 );
		sheep.velocity = new Vector2( 0, 3 );
		Host.Run( 0.02f );
		Assert.Equal( 1.5f, sheep.position.y, 3 );
		Assert.InRange( sheep.rotation, -89, 0 );
		sheep.velocity = new Vector2( 6, 0 );
		Host.Run( 1 );
		Assert.Contains( "Sheep plays footStep", sounds.ToString() );
		// 630 rather than 270 checks that the angle keeps its winding instead of being wrapped.
		sheep.rotation = 630;
		Host.Run( 0.02f );
		Assert.InRange( sheep.rotation, 625, 635 );
	}

	[Fact]
	public void FenceIsClearedSquareOnButNotAtAGlance() {
		Rigidbody2D dog = Get<Rigidbody2D>( "Doge" );
		QuadrapedMovement legs = Get<QuadrapedMovement>( "Doge" );
		dog.position = new Vector2( 3, 0 );
		// (580, 300) is (3, 0) and (790, 300) is (6.5, 0), straight across the fence at x 5.
		Host.Gesture( "580,300/790,300" );
		Host.Run( 0.2f );
		Assert.True( legs.clearingFence );
		Assert.Equal( legs.jumpingSprite, Get<SpriteRenderer>( "Doge" ).sprite );
		Assert.Contains( "Doge plays fenceClearNoise", sounds.ToString() );
		Assert.InRange( dog.velocity.magnitude, legs.minFenceClearSpeed - 0.01f, 99 );
		Assert.False( Get<Doge>( "Doge" ).followingPath );
		Host.Run( 0.6f );
		Assert.False( legs.clearingFence );
		Assert.Equal( legs.walkingSprite, Get<SpriteRenderer>( "Doge" ).sprite );

		Host.Load( "Level1" );
		legs = Get<QuadrapedMovement>( "Doge" );
		Get<Rigidbody2D>( "Doge" ).position = new Vector2( 4, -0.5f );
		// From (4, -0.5) the dog's circle (0.5) meets the fence's (1) at about 1.12 apart; at -45
		// degrees transform.up is (0.71, 0.71), a glancing heading.
		Get<Rigidbody2D>( "Doge" ).rotation = -45;
		Host.Run( 0.1f );
		Assert.False( legs.clearingFence );
	}

	[Fact]
	public void DogLeavingTheFenceOffItsPathLoadsTheNextLevelAfterTimeToNextLevel() {
		Get<Rigidbody2D>( "Doge" ).position = new Vector2( 3, 0 );
		Host.Gesture( "580,300/790,300" );
		Host.Run( 2.5f );
		Assert.Equal( 1, Application.loadedLevel );
		Host.Run( 0.5f );
		// The level is still 1 after 2.5 s and becomes 2 within the next 0.5 s.
		Assert.Equal( 2, Application.loadedLevel );
	}

	[Fact]
	public void DogOnItsPathBarksAtLiveSheepUntilTheyLeave() {
		AudioSource bark = Get<AudioSource>( "Doge" );
		Host.Gesture( "100,300/400,300" );
		Host.Run( 0.1f );
		Assert.Equal( "sheepChaseBark", bark.clip.name );
		Assert.True( bark.loop && bark.isPlaying );
		for( int i = 0; i < 3; ++i ) {
			// y -40 is far outside the view of y -5 to 5 and beyond the dog's reach.
			Sheep( i ).position = new Vector2( 0, -40 );
		}
		Host.Run( 0.02f );
		Assert.False( bark.loop );

		Host.Load( "Level1" );
		for( int i = 0; i < 3; ++i ) {
			Sheep( i ).GetComponent<SheepBrain>().alive = false;
		}
		Host.Gesture( "100,300/400,300" );
		Host.Run( 1 );
		Assert.Null( Get<AudioSource>( "Doge" ).clip );
	}

	[Fact]
	public void SheepFleeTheDog() {
		Rigidbody2D sheep = Sheep( 1 );
		Host.Gesture( "100,300/400,300" );
		Host.Run( 0.5f );
		Assert.InRange( sheep.velocity.x, 1.5f, 99 );
	}

	[Fact]
	public void SheepFlockBehindAFasterSheep() {
		Get<Rigidbody2D>( "Doge" ).position = new Vector2( -6, 4 );
		Rigidbody2D leader = Sheep( 0 ), follower = Sheep( 1 );
		leader.velocity = new Vector2( 1, 0 );
		Host.Run( 0.1f );
		// The sheep are about 1.58 apart, inside each other's radius-3 trigger circle.
		Assert.Equal( 0, follower.velocity.magnitude );
		leader.velocity = new Vector2( 3, 0 );
		Host.Run( 0.1f );
		Assert.InRange( follower.velocity.x, 0.1f, 9 );
	}

	[Fact]
	public void SheepBleatWhenTheyBumpAndDrownInThePond() {
		// Now 0.5 from sheep 1, under the 0.8 sum of their body radii, so the two solid circles
		// collide.
		Sheep( 0 ).position = new Vector2( -1.5f, 0.5f );
		Host.Run( 0.02f );
		AudioSource bleats = Sheep( 1 ).GetComponent<AudioSource>();
		Assert.StartsWith( "bleats", bleats.clip.name );
		Rigidbody2D lamb = Sheep( 2 );
		// 1.4 from the pond's centre, under 0.4 + 1.2, and moving toward it.
		lamb.position = new Vector2( 2.1f, -3.7f );
		lamb.velocity = new Vector2( 1, 0 );
		Host.Run( 0.02f );
		Assert.False( Sheep( 2 ).GetComponent<SheepBrain>().alive );
		Assert.Equal( 0, lamb.transform.localScale.x );
		Assert.Equal( 0, lamb.velocity.magnitude );
	}

	[Fact]
	public void PondSplashesASheepAndTheDog() {
		Sheep( 2 ).position = new Vector2( 2.1f, -3.7f );
		Host.Run( 0.02f );
		Assert.Equal( 2.1f, GameObject.Find( "Splash(Clone)" ).transform.position.x, 1 );
		Assert.Contains( "Pond1 plays longSplash", sounds.ToString() );
		Host.Run( 0.56f );
		Assert.Null( GameObject.Find( "Splash(Clone)" ) );
		Rigidbody2D dog = Get<Rigidbody2D>( "Doge" );
		for( int i = 0; i < 2; ++i ) {
			// 1.5 from the pond's centre overlaps the 0.5 + 1.2 reach; y 3 is clear of it.
			dog.position = new Vector2( 3.5f, -2.2f );
			Host.Run( 0.1f );
			dog.position = new Vector2( 3.5f, 3 );
			Host.Run( 0.1f );
		}
		// A split count of 2 means exactly one short splash line after two entries.
		Assert.Equal( 2, sounds.ToString().Split( "Pond1 plays shortSplash" ).Length );
	}

	[Fact]
	public void ButtonsResetRewindAndFastForward() {
		Host.Load( "Level2" );
		Get<Rigidbody2D>( "Doge" ).position = new Vector2( 0, 0 );
		// GUI y is 600 - 550 = 50 from the top; the next two clicks hit GUI y 130 and 210.
		Host.Gesture( "50,550" );
		Assert.Equal( 2, Application.loadedLevel );
		// x -5 is the dog's start, so the level was rebuilt.
		Assert.Equal( -5, Get<Rigidbody2D>( "Doge" ).position.x );
		Host.Gesture( "50,470" );
		Assert.Equal( 1, Application.loadedLevel );
		Host.Gesture( "50,390" );
		Assert.Equal( 2, Application.loadedLevel );
	}

	[Fact]
	public void EventServerStartsTheDog() {
		GameObject.Find( "EventServer" ).SendMessage( "StartDog" );
		Assert.True( Get<Doge>( "Doge" ).followingPath );
	}

	[Fact]
	public void TempDogScriptPushesItsBodyAlongX() {
		GameObject dog = new GameObject( "TempDog" );
		dog.AddComponent<Rigidbody2D>();
		dog.AddComponent<TempDogScript>();
		Host.Run( 0.02f );
		// AddForce gives 420 * 0.02 = 8.4 in one frame; this body's drag is 0, so Simulate's
		// factor 1 / (1 + 0.02 * 0) leaves 8.4.
		Assert.Equal( 420 * Time.fixedDeltaTime, dog.GetComponent<Rigidbody2D>().velocity.x, 3 );
	}
}
