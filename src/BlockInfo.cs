/*
 * Runs one block on the board. When it is enabled, it picks its kind (a random roll, or boss),
 * sets HP from GameEngine.turn, shows a floating HP label and adds itself to
 * GameEngine.CurrentBlocks. Ball hits lower HP and fade the tint. At zero HP, or on a layer-13
 * trigger, DestroyBlock pays gold and ultimate charge, plays effects from GameEngine's shared
 * pools, removes the block from the list and hides it. TargetPos followed by Move shifts the block
 * down, and when it arrives a block whose phase has reached 8 ends the game. LoadBlock rebuilds a
 * block from SavedHP and BlockType instead of rolling.
 */
using System.Collections;
using UnityEngine;

public class BlockInfo : MonoBehaviour {
    private GameEngine engine;
    private AudioSource audioSource;
    public AudioClip clip;

    public SpriteRenderer Block_Color;
    /// <summary>
    /// Per-turn tint step sizes, recomputed on every ColorChange call.
    /// </summary>
    private float ColorG, ColorB;
    /// <summary>
    /// Only Type 0 takes hits, gets an HP label, joins CurrentBlocks and pays rewards. Type 1 only
    /// moves, and hides itself once phase reaches 8.
    /// </summary>
    public int Type;
    /// <summary>
    /// At 8 or more, a Type 0 block ignores ball hits and ends the game when its next move
    /// finishes.
    /// </summary>
    public int phase;
    public bool move;
    /// <summary>
    /// HP that LoadBlock copies back into HP.
    /// </summary>
    public int SavedHP;
    public int HP;
    public UILabel txt_HP;
    private Transform Label_Parent;
    private Animator anim;

    public GameObject Minion;
    public GameObject Gold;
    public GameObject Bomb;
    public GameObject Siege;
    private int BlockSpec;
    /// <summary>
    /// Which child is shown and which reward DestroyBlock gives: 0 Minion, 1 Gold, 2 Bomb, 4 Siege
    /// (boss).
    /// </summary>
    public int BlockType;
    public bool isBoss;

    public SpriteRenderer MinionColor;
    public SpriteRenderer SiegeColor;

    private float speed = 15;
    private int getGold;
    private Vector3 targetPos;
    void Awake(){
        // txt_HP is cleared only here, so a block that is disabled and enabled again reuses its
        // label instead of making a second one.
        txt_HP = null;
        Label_Parent = GameObject.Find("UI_Camera").transform;
        anim = GetComponent<Animator>();
    }

    void Start(){
        engine = GameObject.Find("GameEngine").GetComponent <GameEngine>();
        audioSource = GameObject.Find("BlockSound").GetComponent<AudioSource>();
    }

    void OnEnable(){
        phase = 0;
        // The start HP grows with the turn, so at turn 4 a block starts with 5 HP.
        HP = GameEngine.turn+1;

        if(Type == 0){
            if(isBoss){//보스블럭

                BlockType = 4;

                Minion.SetActive(false); Gold.SetActive(false); Bomb.SetActive(false); Siege.SetActive(true);
                // A boss has double HP, so at turn 4 it starts with 10.
                HP *= 2;
                Block_Color.color = new Color(0.2f, 0f, 1f);
                SiegeColor.color = new Color(0.1f, 0f, 0.8f);
            }
            else{//일반블럭
                // The integer Random.Range excludes 100, so 0–92 (93%) is normal, 93–96 (4%) is
                // gold and 97–99 (3%) is a bomb.
                BlockSpec = Random.Range(0, 100);
            
                if(BlockSpec < 93){
                    BlockType = 0;
                }
                else if(BlockSpec >= 93 && BlockSpec < 97){
                    BlockType = 1;
                }
                else if(BlockSpec >= 97){
                    BlockType = 2;
                }

                if(BlockType == 2){
                    Minion.SetActive(false); Gold.SetActive(false); Bomb.SetActive(true); Siege.SetActive(false);
                    // BombEA counts bomb blocks in play, and DestroyBlock lowers it again.
                    GameEngine.BombEA ++;
                }
                else if(BlockType == 1){
                    Minion.SetActive(false); Gold.SetActive(true); Bomb.SetActive(false); Siege.SetActive(false);
                }
                else if(BlockType == 0){
                    Minion.SetActive(true); Gold.SetActive(false); Bomb.SetActive(false); Siege.SetActive(false);
                }
                // Full-HP tint for the non-boss kinds. ColorChange raises green and blue from here
                // as HP drops.
                Block_Color.color = new Color(1f, 0.2f, 0.2f);
                MinionColor.color = new Color(0.8f, 0.1f, 0.1f);
            }
            //체력 텍스트
            if(txt_HP == null){
                // The label is made from Global.Label_HP under the UI camera at scale 1.
                // FixedUpdate then keeps it on the block.
                txt_HP = Instantiate(Global.Label_HP);
                txt_HP.transform.SetParent(Label_Parent);
                txt_HP.transform.localScale = new Vector3(1, 1, 1);
                txt_HP.transform.position = transform.position;
                txt_HP.text = HP.ToString();
            }
            else{
                txt_HP.text = HP.ToString();
            }
            //블럭 리스트에 추가
            GameEngine.CurrentBlocks.Add(this.gameObject);
        }
    }

    /// <summary>
    /// Unlike OnEnable, this makes no roll and does not change BombEA. It sets the base tint by
    /// BlockType and then calls ColorChange, so the tint matches the damage already taken in
    /// SavedHP.
    /// </summary>
    public void LoadBlock(){
        HP = SavedHP;
        if(Type == 0){
            if(BlockType == 2){
                Minion.SetActive(false); Gold.SetActive(false); Bomb.SetActive(true); 
                Block_Color.color = new Color(1f, 0.2f, 0.2f);
                MinionColor.color = new Color(0.8f, 0.1f, 0.1f);
            }
            else if(BlockType == 1){
                Minion.SetActive(false); Gold.SetActive(true); Bomb.SetActive(false);
                Block_Color.color = new Color(1f, 0.2f, 0.2f);
                MinionColor.color = new Color(0.8f, 0.1f, 0.1f);
            }
            else if(BlockType == 0){
                Minion.SetActive(true); Gold.SetActive(false); Bomb.SetActive(false);
                Block_Color.color = new Color(1f, 0.2f, 0.2f);
                MinionColor.color = new Color(0.8f, 0.1f, 0.1f);
            }
            else if(BlockType == 4){
                Minion.SetActive(false); Gold.SetActive(false); Bomb.SetActive(false); Siege.SetActive(true);
                Block_Color.color = new Color(0.2f, 0f, 1f);
                SiegeColor.color = new Color(0.1f, 0f, 0.8f);
            }
            ColorChange();
            
            //체력 텍스트
            if(txt_HP == null){
                txt_HP = Instantiate(Global.Label_HP);
                txt_HP.transform.SetParent(Label_Parent);
                txt_HP.transform.localScale = new Vector3(1, 1, 1);
                txt_HP.transform.position = transform.position;
                txt_HP.text = HP.ToString();
            }
            else{
                txt_HP.text = HP.ToString();
            }
            //블럭 리스트에 추가
            GameEngine.CurrentBlocks.Add(this.gameObject);
        }
    }

    void FixedUpdate(){
        // Inside FixedUpdate, Time.deltaTime gives the fixed step, so Move advances the same
        // amount on each physics tick.
        Move();
        if(txt_HP != null){
            txt_HP.transform.position = transform.position;
        }
    }

    void OnCollisionEnter2D(Collision2D col){
        // Objects on layer 8 must carry a Ball component, and its Attack is used as the damage.
        if(col.gameObject.layer == 8){
            if(Type == 0 && phase < 8){
                Damaged(col.gameObject.GetComponent<Ball>().Attack);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col){
        // Contact with a layer-13 trigger destroys the block whatever its HP.
        if(col.gameObject.layer == 13){
            if(Type == 0){
                DestroyBlock();
            }
        }
    }

    void Damaged(int dmg){
        // The tint is updated before HP is clamped at 0, and the label text is set last, after any
        // destruction.
        anim.SetTrigger("bHit");
        HP -= dmg;
        ColorChange();
        if(HP <= 0){
            HP = 0;
            DestroyBlock();
        }
        txt_HP.text = HP.ToString();
    }

    void ColorChange(){
        if(Type == 0){
            if(BlockType == 4){
                // The boss fades in half-HP steps using integer division. At turn 5 a boss starts
                // at 12 HP, and at 7 HP cc = (12 − 7) / 2 = 2.
                int cc = ((GameEngine.turn+1)*2 - HP) / 2;
                ColorB = 0.3f/GameEngine.turn;
                ColorG = 170f/GameEngine.turn/255;
                Block_Color.color = new Color(0.2f+(ColorG*cc), ColorB*cc, 1f);
                SiegeColor.color = new Color(0.1f+(ColorG*cc), ColorB*cc, 0.8f);
            }
            else{
                if(HP > 0){
                    // cc is the HP already lost. At turn 5 (start HP 6) with 3 HP left, cc = 3,
                    // ColorG ≈ 0.133 and ColorB = 0.06, so green goes to 0.6 and blue to 0.38.
                    int cc = (GameEngine.turn+1) - HP;
                    ColorB = 0.3f/GameEngine.turn;
                    ColorG = 170f/GameEngine.turn/255;
                    Block_Color.color = new Color(1f, 0.2f+(ColorG*cc), 0.2f+(ColorB*cc));
                    MinionColor.color = new Color(0.8f, 0.1f+(ColorG*cc), 0.1f+(ColorB*cc));
                }
            }
        }
    }

    public void DestroyBlock(){
        if(Type == 0){
            if(isBoss){
                // A boss gives 3 gold and 2 ultimate charge. isBoss is cleared so the same object
                // rolls as a normal block when it is enabled again.
                GameEngine.SFX.PlayOneShot(Global.BlockBreak);
                isBoss = false;
                getGold=3;
                engine.GetGold(getGold);
                engine.GetUltimate(2);
            }
            else if(BlockType == 2){ // 폭탄 블럭
                // A bomb gives 1 gold, spawns an explosion and shakes both the scene camera and
                // the UI camera.
                GameEngine.SFX.PlayOneShot(Global.Explosion);
                getGold=1;
                engine.GetGold(getGold);
                ExplosionPool();
                GameEngine.BombEA --;
                engine.GetUltimate(1);
                engine.Camera_Anim.SetTrigger("isShake");
                engine.UI_Camera_Anim.SetTrigger("isShake");
            }
            else if(BlockType == 1){ //골드 블럭
                GameEngine.SFX.PlayOneShot(Global.GetGold);
                // A gold block gives 10 gold and a coin burst.
                getGold=10;
                engine.GetGold(getGold);
                GoldparticlePool();
                engine.GetUltimate(1);
            }
            else if(BlockType == 0){ //일반 블럭
                GameEngine.SFX.PlayOneShot(Global.BlockBreak);
                getGold=1;
                engine.GetGold(getGold);
                engine.GetUltimate(1);
            }
            // BreakEffectPool reads Block_Color and GoldLabelPool reads getGold, so both must run
            // after the reward branch above and before the block is hidden.
            BreakEffectPool();
            GoldLabelPool();
            // The block is removed from the list before CheckClearBlocks runs, so the check no
            // longer counts it.
            GameEngine.CurrentBlocks.Remove(this.gameObject);
            txt_HP.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
            engine.CheckClearBlocks();
        }
    }
    void ExplosionPool(){
        // Every pool helper works the same way: reuse the first inactive entry, otherwise create a
        // new one and add it to the shared list so later calls can reuse it.
        if(GameEngine.ExplosionPool.Count > 0){
            for(int i = 0; i<GameEngine.ExplosionPool.Count; i++){
                if(GameEngine.ExplosionPool[i].activeInHierarchy == false){
                    GameEngine.ExplosionPool[i].SetActive(true);
                    GameEngine.ExplosionPool[i].transform.position = this.transform.position;
                    return;
                }
            }
            // This is reached only when no entry is inactive, so the last one is active and a new
            // effect is added.
            if(GameEngine.ExplosionPool[GameEngine.ExplosionPool.Count-1].activeInHierarchy == true){
                GameObject expl = Instantiate(Global.ExplosionEffect);
                GameEngine.ExplosionPool.Add(expl);
                expl.transform.position = this.transform.position;
                expl.SetActive(true);
                return;
            }
        }
        else{
            // An empty pool gets its first instance here.
            GameObject expl = Instantiate(Global.ExplosionEffect);
            GameEngine.ExplosionPool.Add(expl);
            expl.transform.position = this.transform.position;
            expl.SetActive(true);
        }
    }

    void GoldparticlePool(){
        if(GameEngine.GoldParticlePool.Count > 0){
            for(int i = 0; i<GameEngine.GoldParticlePool.Count; i++){
                if(GameEngine.GoldParticlePool[i].activeInHierarchy == false){
                    GameEngine.GoldParticlePool[i].SetActive(true);
                    GameEngine.GoldParticlePool[i].transform.position = this.transform.position;
                    return;
                }
            }
            if(GameEngine.GoldParticlePool[GameEngine.GoldParticlePool.Count-1].activeInHierarchy == true){
                GameObject gold = Instantiate(Global.CoinParticle);
                GameEngine.GoldParticlePool.Add(gold);
                gold.transform.position = this.transform.position;
                gold.SetActive(true);
                return;
            }
        }
        else{
            GameObject gold = Instantiate(Global.CoinParticle);
            GameEngine.GoldParticlePool.Add(gold);
            gold.transform.position = this.transform.position;
            gold.SetActive(true);
        }
    }

    void GoldLabelPool(){
        if(GameEngine.GoldLabelPool.Count > 0){
            for(int i = 0; i<GameEngine.GoldLabelPool.Count; i++){
                if(GameEngine.GoldLabelPool[i].gameObject.activeInHierarchy == false){
                    GameEngine.GoldLabelPool[i].gameObject.SetActive(true);
                    GameEngine.GoldLabelPool[i].transform.position = this.transform.position;
                    // Shows the reward just paid, for example "+10" for a gold block.
                    GameEngine.GoldLabelPool[i].text = "+"+getGold.ToString();
                    return;
                }
            }
            if(GameEngine.GoldLabelPool[GameEngine.GoldLabelPool.Count-1].gameObject.activeInHierarchy == true){
                UILabel gold = Instantiate(Global.Label_Coin);
                GameEngine.GoldLabelPool.Add(gold);
                gold.transform.position = this.transform.position;
                // The label is moved under the UI camera parent after being placed, and its scale
                // is reset to 1.
                gold.transform.SetParent(Label_Parent);
                gold.transform.localScale = new Vector3(1, 1, 1);
                gold.text = "+"+getGold.ToString();
                gold.gameObject.SetActive(true);
                return;
            }
        }
        else{
            UILabel gold = Instantiate(Global.Label_Coin);
            GameEngine.GoldLabelPool.Add(gold);
            gold.transform.position = this.transform.position;
            gold.transform.SetParent(Label_Parent);
            gold.transform.localScale = new Vector3(1, 1, 1);
            gold.text = "+"+getGold.ToString();
            gold.gameObject.SetActive(true);
        }
    }
    void BreakEffectPool(){
        if(GameEngine.BreakEffectPool.Count > 0){
            for(int i = 0; i<GameEngine.BreakEffectPool.Count; i++){
                if(GameEngine.BreakEffectPool[i].activeInHierarchy == false){
                    GameEngine.BreakEffectPool[i].SetActive(true);
                    // The particles start in the block's current tint, so a damaged block breaks
                    // in its faded color.
                    GameEngine.BreakEffectPool[i].GetComponent<ParticleSystem>().startColor = this.Block_Color.color;
                    GameEngine.BreakEffectPool[i].transform.position = this.transform.position;
                    return;
                }
            }
            if(GameEngine.BreakEffectPool[GameEngine.BreakEffectPool.Count-1].activeInHierarchy == true){
                GameObject breakeffect = Instantiate(Global.BreakEffect);
                GameEngine.BreakEffectPool.Add(breakeffect);
                breakeffect.transform.position = this.transform.position;
                breakeffect.GetComponent<ParticleSystem>().startColor = this.Block_Color.color;
                breakeffect.SetActive(true);
                return;
            }
        }
        else{
            GameObject breakeffect = Instantiate(Global.BreakEffect);
            GameEngine.BreakEffectPool.Add(breakeffect);
            breakeffect.transform.position = this.transform.position;
            breakeffect.GetComponent<ParticleSystem>().startColor = this.Block_Color.color;
            breakeffect.SetActive(true);
        }
    }

    public IEnumerator TargetPos(){
        // Sets the target 3.125 units lower, then waits 0.2 seconds before Move starts sliding the
        // block.
        targetPos = new Vector3(transform.position.x, transform.position.y - 3.125f, 0);
        yield return new WaitForSeconds(0.2f);
        move = true;
    }

    void Move(){
        if(move){
            // MoveTowards goes at most 15 units per second and never overshoots, so y ends up
            // exactly equal to the target. A 3.125-unit move takes about 0.21 seconds.
            transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            if(transform.position.y == targetPos.y){
                // If new balls were collected, the "got balls" label is shown 1.5 units above
                // firstLandingPos and the count is reset.
                if(GameEngine.newBalls > 0){
                    engine.Label_GetBall.SetActive(true);
                    engine.Label_GetBall.transform.position = new Vector3(GameEngine.firstLandingPos.x, GameEngine.firstLandingPos.y + 1.5f, 0);
                    GameEngine.newBalls = 0;
                }
                ColorChange();
                move = false;
                // Clears GameEngine.bShoot each time a block finishes its move.
                GameEngine.bShoot = false;
                if(Type == 0){
                    CheckGameOver();
                }
                else if(Type == 1 && phase >= 8){
                    // A Type 1 block that has reached phase 8 hides itself and does not end the
                    // game.
                    this.gameObject.SetActive(false);
                }
            }
        }
    }

    void CheckGameOver(){
        // Only a Type 0 block at phase 8 or more calls GameOver, and only after its move finishes.
        if(phase >= 8 && Type == 0){
            engine.GameOver();
        }
    }
}
