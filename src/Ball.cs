/*
 * Runs one ball. Shoot fires it with an impulse, collisions count its bounces, FixedUpdate keeps
 * it off shallow paths, and dropping below y = -12 lands it. The balls share static counters on
 * GameEngine: Start adds one to ballLanding, Shoot takes one away, and Landing adds it back. The
 * first ball to land sets firstLandingPos, and the other landed balls slide there and hide. When
 * ballLanding reaches BallStack, engine.CheckLanding runs once, guarded by the static
 * bCheckLanding flag, which this code only ever sets.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Ball : MonoBehaviour
{
	private Rigidbody2D rg2d;
	GameEngine engine;
	public bool landing;
	public Vector2 ballDir;
	public static bool bCheckLanding = false;
	bool bFirstLanding;
	public bool bShootQueue;
	int BounceCount;
	bool bCreated;
	public int Attack;
	public SpriteRenderer ball;
	public SpriteRenderer CreateBallColor_1;
	public SpriteRenderer CreateBallColor_2;
	public TrailRenderer trail;

	public bool bShoot;

	public float speed = 15f;
	
	void Start ()
	{
		engine = GameObject.Find ("GameEngine").GetComponent<GameEngine>();
		rg2d = GetComponent<Rigidbody2D> ();
		landing = true;
		bShoot = false;
		Attack = Global.BallInfo[PlayerData.SelectBall].Attack;

		// Balls[0] is treated as the starting ball. Any other ball adds one to GameEngine.newBalls
		// the first time it reaches the gathering point.
		if(GameEngine.Balls[0] == this){
			bCreated = false;
		} else {
			bCreated = true;
		}
		Physics2D.IgnoreLayerCollision (8, 8, true);
		GameEngine.ballLanding ++;
	}
	
	void FixedUpdate()
	{
		// Caps the speed at 40 units per second in any direction.
		rg2d.velocity = Vector3.ClampMagnitude(rg2d.velocity,40f);

		// The ball that set firstLandingPos has bFirstLanding true, so it stays visible where it
		// landed. Every other landed ball moves there and its sprite is hidden.
		if(GameEngine.firstLanding && landing && !bShootQueue){
			transform.position = Vector3.MoveTowards(transform.position,GameEngine.firstLandingPos,40f * Time.deltaTime);
			if(transform.position == GameEngine.firstLandingPos && !bFirstLanding){
				gameObject.GetComponent<SpriteRenderer>().enabled = false;
				if(bCreated){
					bCreated = false;
					GameEngine.newBalls ++;
				}
			}
		}
		// After the first bounce, a vertical speed within 3 of zero is pushed 3 further away from
		// zero. For example, vy 1 becomes 4 and vy 0 becomes -3. Horizontal speed gets the same
		// treatment after more than four bounces.
		if(bShoot && BounceCount > 0){
			if(rg2d.velocity.y <= 3f && rg2d.velocity.y > 0) rg2d.velocity = new Vector2(rg2d.velocity.x,rg2d.velocity.y + 3f);
			else if(rg2d.velocity.y >= -3f &&  rg2d.velocity.y <= 0) rg2d.velocity = new Vector2(rg2d.velocity.x,rg2d.velocity.y - 3f);
		}
		if(bShoot && BounceCount > 4){
			if(rg2d.velocity.x <= 3f && rg2d.velocity.x > 0) rg2d.velocity = new Vector2(rg2d.velocity.x + 3f,rg2d.velocity.y);
			else if(rg2d.velocity.x >= -3f &&  rg2d.velocity.x <= 0) rg2d.velocity = new Vector2(rg2d.velocity.x - 3f,rg2d.velocity.y);
		}
		// A ball that has not bounced yet is not landed here, even if it is below the floor line.
		if(transform.position.y < -12f && !landing && bShoot && BounceCount > 0) {
			transform.position = new Vector3(transform.position.x,-12f,transform.position.z);
			Landing ();
		}

	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.layer == 12 || col.gameObject.layer == 9)
			BounceCount ++;
	}
	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.layer == 11){
			// The pickup is deactivated before its name and phase are checked, so even a pickup
			// that spawns nothing disappears.
			col.gameObject.SetActive(false);
			switch(col.gameObject.name){
			case "Item_Ball(Clone)":
				if(col.GetComponent<BlockInfo>().phase < 8)
				{
					engine.Syndra[PlayerData.SelectSkin].GetComponent<Animator>().SetTrigger("isCreateBall");
					BounceCount ++;
					GetEffectPool(col.transform.position);
					GameEngine.CreateBall(col.transform.position.x);
				}
				break;
			}

		}
	}
	public void Shoot()
	{
		if (!bShoot) {
			// Moves this ball out of the resting count; Landing puts it back.
			GameEngine.ballLanding --;
			GetComponent<CircleCollider2D>().enabled = true;
			gameObject.GetComponent<SpriteRenderer>().enabled = true;
			rg2d.AddForce (GameEngine.dir,ForceMode2D.Impulse);
			bFirstLanding = false;
			bShoot = true;
			landing = false;
			ballDir = GameEngine.dir;
		}
	}
	
	void Landing()
	{
		GetComponent<CircleCollider2D>().enabled = false;
		// If the ball has not bounced, only its collider is switched off and every counter is left
		// as it was.
		if(bShoot && BounceCount > 0){
			if(!GameEngine.firstLanding){
				GameEngine.firstLanding = true;
				GameEngine.firstLandingPos = new Vector3(transform.position.x,-12f,0f);
				bFirstLanding = true;
			}
			GameEngine.ballLanding ++;
			bShoot = false;
			landing = true;
			bShootQueue = false;
			rg2d.velocity = new Vector2(0f,0f);
			transform.position = new Vector3(transform.position.x,-12f,0f);
			BounceCount = 0;
			if(GameEngine.ballLanding == GameEngine.BallStack && !bCheckLanding){
				bCheckLanding = true;
				engine.CheckLanding();
			}
		}
	}

	/// <summary>
	/// Reuses the first inactive effect in the pool. If every pooled effect is active, the loop
	/// finds none, so the check below always passes and a new effect is created and added to the
	/// pool.
	/// </summary>
	void GetEffectPool(Vector3 pos)
	{
		if(GameEngine.EffectPool.Count > 0){
			for(int i = 0; i < GameEngine.EffectPool.Count; i++){
				if(!GameEngine.EffectPool[i].activeInHierarchy) {
					GameEngine.EffectPool[i].SetActive(true);
					GameEngine.EffectPool[i].transform.position = pos;
					return;
				}
			}
			if(GameEngine.EffectPool[GameEngine.EffectPool.Count - 1].activeInHierarchy){
				GameObject Effect = Instantiate(Global.Get_Item_Ball_Effect);
				GameEngine.EffectPool.Add(Effect);
				Effect.transform.position = pos;
				Effect.SetActive(true);
			}
		}
		else{
			GameObject Effect = Instantiate(Global.Get_Item_Ball_Effect);
			GameEngine.EffectPool.Add(Effect);
			Effect.transform.position = pos;
			Effect.SetActive(true);
		}
	}
}
