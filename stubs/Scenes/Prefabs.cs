// Stand-ins for the editor-made prefabs under Resources/Prefabs, built in code with blank art. Prefabs that the
// game activates itself after Instantiate are saved inactive.
using UnityEngine;

namespace Scenes
{
	public static class Prefabs
	{
		/// <summary>Block cells are 3.75 wide and rows 3.125 apart; the box leaves a thin gap to the next.</summary>
		public static readonly Vector2 BlockSize = new Vector2(3.6f, 3.0f);
		public const float BallRadius = 0.4f;
		/// <summary>A shot adds the unit direction divided by this mass: 30 units a second.</summary>
		public const float BallMass = 1f / 30f;

		/// <summary>
		/// Each call builds a new scene object in code, so two loads of one path give two objects,
		/// where Unity's Resources.Load returns the same asset, which is not itself in the scene; a
		/// path outside Prefabs/, a Ball_ number outside 0 to 29, or an unknown name gives null, as
		/// Resources.Load does for a missing asset.
		/// </summary>
		internal static Object Build(string path)
		{
			if (!path.StartsWith("Prefabs/")) return null;
			string name = path.Substring("Prefabs/".Length);
			if (name.StartsWith("Ball_") && int.TryParse(name.Substring(5), out int n) && n >= 0 && n < 30) return Ball(name);
			switch (name)
			{
				case "Block": return Block();
				case "Item_Ball": return Item();
				case "Label_HP":
					UILabel hp = SceneBuilder.Label(name, null);
					SceneBuilder.Tween<TweenScale>(hp.gameObject, 0.2f).from = Vector3.zero;
					hp.GetComponent<TweenScale>().enabled = true;
					return hp.gameObject;
				case "Label_GetGold":
					GameObject gold = SceneBuilder.Label(name, null).gameObject;
					gold.AddComponent<EffectHide>();
					gold.SetActive(false);
					return gold;
				case "GetBall": return BallCountLabel(name, null);
				case "Get_BallItem": case "BreakParticle": case "CoinParticle": case "CoinBreakParticle":
					return Effect(name, 0.5f);
				case "BlackOut":
					GameObject blackout = SceneBuilder.Obj(name, active: false);
					blackout.AddComponent<Animator>().clip = new AnimationClip { name = "BlackOut", length = 0.5f };
					blackout.AddComponent<EffectHide>();
					return blackout;
				case "Explosion":
					GameObject explosion = Effect(name, 0.3f);
					explosion.layer = 13;
					BoxCollider2D reach = explosion.AddComponent<BoxCollider2D>();
					reach.isTrigger = true;
					reach.size = new Vector2(3.75f * 2 + 0.5f, 3.125f * 2 + 0.5f);
					return explosion;
			}
			return null;
		}

		/// <summary>The "+N" label of new balls: it fades out and hides itself, so the next turn can show it again.</summary>
		internal static GameObject BallCountLabel(string name, GameObject parent)
		{
			GameObject label = SceneBuilder.Label(name, parent).gameObject;
			label.SetActive(false);
			SceneBuilder.Tween<TweenAlpha>(label, 0.5f).to = 0f;
			label.AddComponent<GetBallLabel>();
			label.AddComponent<EffectHide>();
			return label;
		}

		static GameObject Effect(string name, float lifetime)
		{
			GameObject effect = SceneBuilder.Obj(name, active: false);
			effect.AddComponent<ParticleSystem>().main.startLifetime.constant = lifetime;
			effect.AddComponent<EffectHide>();
			return effect;
		}

		static SpriteRenderer Part(string name, GameObject parent)
		{
			return SceneBuilder.Obj(name, parent).AddComponent<SpriteRenderer>();
		}

		static GameObject Block()
		{
			GameObject block = SceneBuilder.Obj("Block", active: false);
			block.layer = 12;
			BlockInfo info = block.AddComponent<BlockInfo>();
			info.Type = 0;
			info.Block_Color = block.AddComponent<SpriteRenderer>();
			block.AddComponent<Animator>();
			block.AddComponent<AudioSource>();
			block.AddComponent<BoxCollider2D>().size = BlockSize;
			block.AddComponent<Rigidbody2D>().isKinematic = true;
			info.MinionColor = Part("Minion", block);
			info.Minion = info.MinionColor.gameObject;
			info.Gold = Part("Gold", block).gameObject;
			info.Bomb = Part("Bomb", block).gameObject;
			info.SiegeColor = Part("Siege", block);
			info.Siege = info.SiegeColor.gameObject;
			return block;
		}

		static GameObject Item()
		{
			GameObject item = SceneBuilder.Obj("Item_Ball");
			item.layer = 11;
			item.AddComponent<BlockInfo>().Type = 1;
			item.AddComponent<SpriteRenderer>();
			CircleCollider2D area = item.AddComponent<CircleCollider2D>();
			area.isTrigger = true;
			area.radius = 1f;
			return item;
		}

		static GameObject Ball(string name)
		{
			GameObject ball = SceneBuilder.Obj(name);
			ball.layer = 8;
			Ball script = ball.AddComponent<Ball>();
			script.ball = ball.AddComponent<SpriteRenderer>();
			script.trail = ball.AddComponent<TrailRenderer>();
			script.CreateBallColor_1 = Part("Color_1", ball);
			script.CreateBallColor_2 = Part("Color_2", ball);
			Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
			body.mass = BallMass;
			CircleCollider2D collider = ball.AddComponent<CircleCollider2D>();
			collider.radius = BallRadius;
			collider.enabled = false;
			return ball;
		}
	}
}
