/*
 * Drives one enemy character. Awake keeps the single active model and weapon from the inspector
 * lists and turns the weapon's name into a weapon class (arma). Start grounds the enemy, sets up
 * the NavMeshAgent and a lower-body Animator that mirrors the main one, then starts the
 * coroutines. AI is a state machine over TState (INTRO, POSIT, START, HOVER, APPROACH, ATTACK,
 * plus IDLE, DIZZY, WAIT and ABOARD); it moves through Destination, turns with LookAT, and attacks
 * with Golpear or Atirar. Triggers and Danos route damage to Hit, which picks a short stagger or a
 * knock-down, and Die tears the enemy down and can drop a weapon pickup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class InimigoSrc:PersonagemSrc
{
    // Variáveis //
    [Header("Classe InimigoSrc")]
    public bool auto=false;
    public bool fixrnd=false;
    /// <summary>
    /// Keeps the enemy in place. Start skips terrain snapping, disables the NavMeshAgent and makes
    /// the Rigidbody kinematic. The AI states then go to ATTACK with "Fire" set instead of moving.
    /// </summary>
    public bool clamped=false;
    /// <summary>
    /// When non-null, EnableAI enters WAIT instead of INTRO, and Hit sends the enemy to ABOARD.
    /// ABOARD then replaces it with the player's boat.
    /// </summary>
    public GameObject boat;
    /// <summary>
    /// Name of the sides entry nearest to pt_ini, refreshed by Side every 0.3 s. Walk reads the
    /// values "Frt" and "Trz".
    /// </summary>
    string side = string.Empty;
    /// <summary>
    /// Copied from GameSrc in Start. It selects the ground tolerance in Destination and the
    /// movement bounds in HOVER, and the value "B" enables the fall-death path.
    /// </summary>
    string level = string.Empty;
    /// <summary>
    /// Die spawns a pickup from armas only while this is set and the level is not complete.
    /// </summary>
    public bool gerar=false;
    /// <summary>
    /// Awake sets 7 for Wood. Die copies any positive value onto the dropped pickup.
    /// </summary>
    public int usos=0;
    public GameObject armas = null;
    
    Animator anim;
    /// <summary>
    /// Side reads sides[0] before looping, so the list needs at least one element. Entries named
    /// "Dir" and "Esq" are never chosen.
    /// </summary>
    public List<GameObject> sides;
    bool pronto=false;
    bool atacar=false;
    GameObject matriz = null;
    GameObject ponto = null;
    NavMeshAgent nav = null;
    /// <summary>
    /// True while a hit reaction runs. It blocks further Hit calls and all trigger damage except
    /// the level-B fall check, until UnLocked runs 0.3 s or 1.7 s later.
    /// </summary>
    bool locked=false;
    public GameObject PtIni;
    /// <summary>
    /// Waypoint instance created from PtIni in Start. The AI moves it to each target before calling
    /// Destination, Side measures distances from it, and Die destroys it.
    /// </summary>
    GameObject pt_ini=null;
    /// <summary>
    /// Index of the light-hit animation. It cycles 1 to 4; the "Hit" value 5 is kept for
    /// knock-downs. Example: at 4, the next light hit makes it 5, which wraps to 1.
    /// </summary>
    int ls_hit=0;
    public GameObject tonto;

    //Models
    public List<GameObject> models;

    public List<GameObject> armados;

    public GameObject rifle_aim;
    public GameObject audioset;

    public GameObject dinamite;

    [System.NonSerialized]
    public GameObject player = null;
    [System.NonSerialized]
    public GameObject low;

    public GameObject dieEffect;

    bool lock_plr=false;
    /// <summary>
    /// Weapon class set in Awake: 0 Hands, 1 Knife or Bottle, 2 Saber, 3 Wood or tools, 4 Dynamite,
    /// 5 Pistol, 6 Rifle, 7 Shotgun. Values up to 3 attack through Golpear and 4 or more through
    /// Atirar.
    /// </summary>
    int arma = 0;
    string ar_nome = string.Empty;
    bool block = false;
    [System.NonSerialized]
    public float punch_nro = 0f;
    [System.NonSerialized]
    public GameObject spawn=null;
    [System.NonSerialized]
    public GameObject mst = null;
    GameObject arma_obj = null;
    /// <summary>
    /// Grounded spawn position recorded in Start; Original moves the enemy back to it.
    /// </summary>
    Vector3 orig = new Vector3();
    float origY = 0f;
    /// <summary>
    /// Prevents overlapping attacks. ATTACK sets it before starting Golpear or Atirar; those
    /// coroutines and Hit clear it.
    /// </summary>
    bool atacando = false;
    /// <summary>
    /// Set by a knock-down while health is 25 or less. Hit then restarts AI in DIZZY.
    /// </summary>
    bool tontear = false;
    /// <summary>
    /// Start sets this false. POSIT walks the transform straight to the starter point, without the
    /// NavMeshAgent, only when it is true.
    /// </summary>
    bool m_lft = false;
    [System.NonSerialized]
    public GameObject m_tonto = null;
    [System.NonSerialized]
    public int orda = 0;
    [System.NonSerialized]
    public bool cair = false;
    /// <summary>
    /// Set at the end of ABOARD so its walk to the player runs only once.
    /// </summary>
    bool abordou = false;

    /// <summary>
    /// When both legs are assigned, Awake stores their scales, shrinks them to zero and records the
    /// root object as _horse. Die restores the stored scales.
    /// </summary>
    public GameObject perna_l;
    public GameObject perna_r;
    Vector3 _perna_l;
    Vector3 _perna_r;

    /// <summary>
    /// Root object of a mounted enemy. LookAT and Atirar compare the player's x position against
    /// it.
    /// </summary>
    public GameObject _horse = null;


    //Inicialização
    void Awake()
    {
        // nx counts active models and nxa active weapons. More than one of either renames the
        // object and logs an error below. Inactive entries are destroyed after 0.1 s, so only the
        // chosen ones remain.
        int nx = 0;
        int nxa = 0;
        foreach(GameObject x in models){
        if(x.activeSelf){
        // If several models are active, the last one in the list becomes model.
        model = x;
        nx=nx+1;
        }else{
        Destroy(x,0.1f);
        }}
        // foto takes the sprite named like the model. With no match, foto is left as it was.
        foreach(Sprite photo in fotos){
        if(photo.name==model.name){
        foto = photo;
        }
        }
        // The lower body copies the model's scale so both halves line up.
        low = transform.Find("charLow").transform.gameObject;
        low.transform.localScale = model.transform.localScale;
        arma = 0;
        ar_nome = "Hands";
        // Each recognised name overrides arma and ar_nome. An active object with any other name
        // keeps the "Hands" defaults but still becomes arma_obj.
        foreach(GameObject x in armados){
        if(x.activeSelf){  
        if(x.name=="Knife"){ arma=1; ar_nome ="Knife";}
        if(x.name=="Bottle"){ arma=1; ar_nome ="Bottle";}
        if(x.name=="Saber"){ arma=2; ar_nome ="Saber";}
        if(x.name=="Wood"){ arma=3; ar_nome ="Wood"; usos=7; }
        if(x.name=="Axe"){ arma=3; ar_nome ="Axe";}
        if(x.name=="Shovel"){ arma=3; ar_nome ="Shovel";}
        if(x.name=="Fork"){ arma=3; ar_nome ="Fork";}
        if(x.name=="Pick"){ arma=3; ar_nome ="Pick";}
        if(x.name=="Dynamite"){ arma=4; ar_nome ="Dynamite";}
        if(x.name=="Pistol"){ arma=5; ar_nome ="Pistol";}
        if(x.name=="Rifle"){ arma=6; ar_nome ="Rifle";}
        if(x.name=="Shotgun"){ arma=7; ar_nome ="Shotgun";}

        arma_obj = x;
        nxa=nxa+1;
        }else{
        Destroy(x,0.1f);
        }}
        if(perna_l != null && perna_r != null){
        _perna_l = perna_l.transform.localScale;
        _perna_r = perna_r.transform.localScale;
        perna_l.transform.localScale = Vector3.zero;
        perna_r.transform.localScale = Vector3.zero;
        _horse = transform.root.gameObject;
        }
        // The "audios" child under the model. Its AudioSources are addressed by index across the
        // file, up to index 9, so it needs at least ten of them.
        audioset = transform.Find(model.name+"/audios").gameObject;
        if(nx>1){
        name = "Inimigo_Erro";
        // The log prints the name after it has already been replaced.
        Debug.Log("Erro: Dois inimigos setados ( Inimigo_Erro ) "+name);
        }
        if(nxa>1){
        name = "Inimigo_Arma_Erro";
        Debug.Log("Erro: Duas armas setadas ( Inimigo_Arma_Erro )");
        }
    }

    void Start()
    {
        //Navegação
        level = GameObject.Find("Game").GetComponent<GameSrc>().level;
        m_lft = false;
        Vector3 pos = transform.position;
        // Only a non-clamped enemy is dropped onto the terrain height; origY and orig record the
        // result.
        if(!clamped){
        pos.y = Terrain.activeTerrain.SampleHeight(transform.position);
        }
        transform.position = pos; origY = pos.y;
        // A fixed model scale, replacing whatever the prefab had.
        model.transform.localScale = new Vector3(1.899013f,0.51822f,2.191337f);
        model.transform.position = transform.position;
        model.transform.rotation = transform.rotation;
        orig = transform.position;
        anim = model.GetComponent<Animator>();
        nav = GetComponent<NavMeshAgent>();
        if(clamped){
        nav.enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
        }
        morreu = false;
        health = 100;
        block = false;
        punch_nro = 0f;
        // Firearms start slower. The AI states overwrite nav.speed later as they run.
        if(arma >= 5) nav.speed = 0.8f;

        //Outros
        pt_ini = Instantiate(PtIni,transform.position,transform.rotation);
        pt_ini.name = "pt_ini";
        //Corpo baixo
        low.GetComponent<Animator>().runtimeAnimatorController = anim.runtimeAnimatorController;
        low.GetComponent<Animator>().avatar = anim.avatar;
        low.GetComponent<Animator>().speed = anim.speed;
        //Caminhar
        anim.SetFloat("Weapon",arma);
        // The walk style is chosen by exact, case-sensitive model name, from 0 to 4. Example:
        // "char12" gives 2. Unlisted names keep 0.
        float wlk=0f;

        if(model.name == "char01" || model.name == "char05" || model.name == "char11"){
        wlk = 0;
        }
        if(model.name == "char04" || model.name == "char10"
        || model.name == "playerchar"){
        wlk = 1;
        }
        if(model.name == "char12" || model.name == "char13" || model.name == "char15" 
        || model.name == "char17" || model.name == "char18"){
        wlk = 2;
        }
        if(model.name == "char02" || model.name == "char07" || model.name == "char08" || model.name == "char09" || model.name == "Char16"){
        wlk = 3;
        }
        if(model.name == "char03" || model.name == "char06" || model.name == "char14"){
        wlk = 4;
        }
     
        anim.SetFloat("Walk",wlk);
        low.GetComponent<Animator>().SetFloat("Walk",wlk);
     
        // Registers the renderer of the model's same-named child through the inherited AddRender.
        SetRenders();

        //Coroutine
        // AI is started by name, so Hit's StopCoroutine("AI") ends it before starting the next.
        StartCoroutine("AI");
        // These are started with IEnumerator instances and each loops until morreu is set.
        StartCoroutine(Side());
        StartCoroutine(Walk());
        StartCoroutine(FootSteps());
        StartCoroutine(Blocks());

        // EnableAI does not read its argument, so null is enough.
        if(auto){ EnableAI(null); }
    }

    void SetRenders()
    {
    AddRender(model.transform.Find(model.name).GetComponent<Renderer>());
    }

    //Sincronizar com a matriz
    public void EnableAI(GameObject mst)
    {
    // Strips "_W" from the name. The boat field then picks WAIT or INTRO; ChangeState ignores the
    // request if the current state is sticky.
    name = name.Replace("_W", string.Empty);
        if(boat == null){
        ChangeState(TState.INTRO);
        }else{
        ChangeState(TState.WAIT);
        }
    }

    //Destino na navegação
    void Destination(Vector3 pos){
    // A destination is issued only while not dizzy, not in DIE or DIZZY, and with no Hit, Die or
    // Block flag set.
    if(anim.GetBool("Dizzy")){ return;}
    if(state != TState.DIE && state != TState.DIZZY){
    if(anim.GetInteger("Hit")==0 && !anim.GetBool("Die") && !anim.GetBool("Block")){
    // A target within 2.5 of the world origin is treated as "no target", which covers PlayerPT's
    // Vector3.zero result. The else branch then picks APPROACH or IDLE depending on the player.
    if((Vector3.zero - pos).magnitude > 2.5f){
    // hy is how far above the terrain the enemy may be and still receive a path. Example: level B,
    // terrain at 3.0, enemy at y 3.3: 3.3 ≤ 3.4, so a path is requested. Unlisted levels keep
    // 0.01.
    float hy = 0.01f;

    //Correção baseada no nível
    if(level == "A"){ hy = 0.01f;}
    if(level == "B"){ hy = 0.4f;}

    if(level=="F"){ hy=0.1f; }
    if(level=="G"){ hy=0.1f; }
    if(level=="H"){ hy=0.1f; }
    if(level=="I"){ hy=0.1f; }

    if(
        transform.position.y <= Terrain.activeTerrain.SampleHeight(transform.position) + hy
    ){
    // The path is calculated first, and SetDestination is used only for a complete path, so an
    // unreachable target leaves the old destination in place. Any exception is swallowed.
    try{
    NavMeshPath path = new NavMeshPath();
    nav.CalculatePath(pos,path);
    if(path.status==NavMeshPathStatus.PathComplete){
    nav.SetDestination(pos);  
    }
    }catch(Exception){
    }
    }
    }}else{
    if(player != null){
        if(player.activeSelf){
        ChangeState(TState.APPROACH);
        }else{
        ChangeState(TState.IDLE);
        }}else{
        ChangeState(TState.IDLE);
    }}
    }
    }

    //Checar se o player está de pé caso o monstro esteja em idle
    void CheckPlayer(){
    // Runs only when no player is locked in (lock_plr) or none is known. It takes the nearest
    // active "Player"-tagged object whose name contains "Clone" if it is within 6 units; otherwise
    // it sets IDLE and keeps the previous player.
    GameObject rp = null;
    //Procurar outro player.
    if(state == TState.DIZZY){return;}
    if(!lock_plr || player==null){
        GameObject[] obj = GameObject.FindGameObjectsWithTag("Player");
        foreach(GameObject o in obj){
            if(o.activeSelf && o.name.Contains("Clone")){
            if(rp == null){ rp = o;
            }else{
            if((transform.position - o.transform.position).magnitude < (transform.position - rp.transform.position).magnitude){
            rp = o;
            }}}}    
        if(rp != null){
        if((transform.position - rp.transform.position).magnitude < 6){
        player = rp;
        }else{
        ChangeState(TState.IDLE);
        }
        }else{
        ChangeState(TState.IDLE);
        }
    }}

    void UnlockPlr(){
    lock_plr = false;
    }

    /// <summary>
    /// While Block is off, the loop ticks every 1.5 s. When Block is on, it clears the flag after 1
    /// s, so a block lasts about a second.
    /// </summary>
    IEnumerator Blocks(){
    while(!morreu){
    if(!anim.GetBool("Block")){
    int rd = UnityEngine.Random.Range(0,1000);
    if(rd > 600 && punch_nro==0){ block = false; }
    yield return new WaitForSeconds(1.5f);
    block = false;
    }else{
    yield return new WaitForSeconds(1f);
    anim.SetBool("Block",false);
    block = false;
    }}
    }

    //Lado
    IEnumerator Side(){
    // Every 0.3 s, picks the marker nearest to pt_ini. Because of <=, ties go to the later entry,
    // and markers 1000 or more away are never picked.
    while(!morreu){
    if(sides[0]!=null){
    float mgn = 1000f; GameObject usd = null;
    foreach(GameObject obj in sides){
    if(obj.name!="Dir" && obj.name!="Esq"){
    float _mgn = (pt_ini.transform.position - obj.transform.position).magnitude;
    if(_mgn <= mgn){ mgn = _mgn; usd = obj; }
    }}
    if(usd!=null){
    side = usd.name;
    }}
    yield return new WaitForSeconds(.3f);
    }
    }

    //Retorna a distancia entre o inimigo e o player
    float PlayerDist(){
    // Returns 0 with no player or an inactive one, so any "within distance" check passes in that
    // case.
    float dst = 0f;
    if(player != null){
    if(player.gameObject.activeSelf)
    dst = (transform.position - player.transform.position).magnitude;
    }
    return dst;
    }

    //Clear Anims
    public void ClearAnims()
    {
        // Does nothing in DIZZY or DIE, so those states keep their animation flags.
        if(state!=TState.DIZZY && state != TState.DIE)
        {
            anim.SetBool("Forward", false);
            anim.SetBool("Backward", false);
            anim.SetBool("Punch", false);
            anim.SetBool("Shoot", false);
            anim.SetBool("Hostaged", false);
            anim.SetInteger("Hit", 0);
            anim.SetBool("Block", false);
            anim.SetBool("Run", false);
            anim.SetFloat("Taunt", 0f);
            anim.SetBool("Dizzy", false);
            anim.SetBool("Ground", false);
        }
    }
    
    /// <summary>
    /// Nearest "Player"-tagged object of any activity or name, with ties going to the later one. It
    /// is written into player as a side effect, and Vector3.zero is returned when there is none.
    /// </summary>
    Vector3 PlayerPT()
    {
    float mgn = 1000f; float _mgn=0f;
    GameObject rp=null;
    GameObject[] g_p = GameObject.FindGameObjectsWithTag("Player");
    foreach(GameObject gp in g_p)
    {
    _mgn = (transform.position - gp.transform.position).magnitude;
    if(_mgn <= mgn){ mgn = _mgn; rp = gp; }
    }
    player = rp;
    if(player!=null){
    return rp.transform.position;
    }
    return Vector3.zero;
    }

    /// <summary>
    /// Returns a point 0.3 ahead of the nearest "Starter" object. At least one must exist within
    /// 1000 units.
    /// </summary>
    Vector3 StarterPT()
    {
    float mgn = 1000f; float _mgn=0f;
    GameObject rp=null;
    GameObject[] g_p = GameObject.FindGameObjectsWithTag("Starter");
    foreach(GameObject gp in g_p)
    {
    _mgn = (transform.position - gp.transform.position).magnitude;
    if(_mgn <= mgn){ mgn = _mgn; rp = gp; }
    }
    return rp.transform.position + (rp.transform.forward * 0.3f);
    }

    void LookAT(Vector3 pos)
    {
        // With no player known, the target is replaced by PlayerPT's result.
        if(player == null){ pos = PlayerPT(); }
        if(player != null && pos != Vector3.zero)
        {
        if(_horse == null){
        // Zeroing x and z of the look rotation leaves only a turn about the vertical axis.
        Quaternion nr = Quaternion.LookRotation(pos - transform.position);
        nr.x=0f; nr.z=0f;
        transform.rotation = nr;
        }else{
        // A mounted enemy faces the player only when the player's root is no more than 0.1 behind
        // the horse on x. Otherwise it copies the horse's rotation.
        if(player.transform.root.position.x >= _horse.transform.position.x - 0.1f){
        Quaternion nr = Quaternion.LookRotation(pos - transform.position);
        nr.x=0f; nr.z=0f;
        transform.rotation = nr; 
        }else{
        transform.rotation  = _horse.transform.rotation;
        }}
    }}

    //Animar certas Booleanas
    void AnimarBool(string animation,bool value)
    {
        anim.SetBool(animation,value);
    }

    //Mudar estado
    public void ChangeState(TState stt)
    {
        // DIZZY, LIFTED and DIE are sticky here. To leave the first two, state must be written
        // directly, as the DIZZY case, Hit and Die do; a killed enemy stays DIE.
        if(state != TState.DIZZY && state != TState.LIFTED && state != TState.DIE){
        state = stt;
        }
    }

    //Inteligência Artificial
    IEnumerator AI()
    {  
        // HOVER switches to APPROACH within h_dist, and ATTACK strikes inside a_dist and chases
        // outside it. Dynamite and firearms (arma 4 or more) widen these to 3 and 1.8.
        float h_dist = 2f; float a_dist = 0.5f;
        nav.stoppingDistance = 0.47f;
        if(arma >= 4){ h_dist = 3f; a_dist = 1.8f; nav.stoppingDistance = 1f;}
        while(!morreu)
        {
        // Animator speed 0 pauses the state machine, though the loop still yields each frame.
        if(anim.speed!=0f)
        {
        switch (state)
        {
        case TState.INTRO:

        // After 0.3 s, unless auto, source 8 plays with source 1's pitch after a random 0.01 to
        // 0.5 s delay; then the state becomes POSIT.
        yield return new WaitForSeconds(.3f);  

        if(!auto){
        audioset.GetComponents<AudioSource>()[8].pitch = audioset.GetComponents<AudioSource>()[1].pitch;
        audioset.GetComponents<AudioSource>()[8].PlayDelayed(UnityEngine.Random.Range(0.01f,.5f));
        }
        ChangeState(TState.POSIT);
        break;
        
        case TState.POSIT:

        bool pose=false;


        // A non-clamped enemy clears its flags, waits 1.5 s, walks to the nearest starter point,
        // waits until a player is known, then re-enables the agent and enters START.
        if(!pose && !clamped)
        {
        ClearAnims();

        anim.SetInteger("Hit",0);
        anim.SetBool("Die",false);
        anim.SetBool("Lift",false);

        yield return new WaitForSeconds(1.5f);
        if(m_lft){
        Vector3 pss = StarterPT();
        Quaternion rt = Quaternion.LookRotation(pss - transform.position);
        rt.x=0f; rt.z=0f;
        transform.rotation = rt;
        anim.SetBool("Forward",true);
        // Moves 1.5 units per second and stops within 0.2 of the point, or as soon as something
        // else changes the state.
        while((pss - this.transform.position).magnitude > 0.2f){
        this.transform.position += 1.5f * transform.forward * Time.deltaTime;
        if(state!=TState.POSIT){
        break;
        }
        yield return new WaitForSeconds(Time.deltaTime);
        }
        if(state==TState.POSIT){
        anim.SetBool("Forward",false);
        }
        }else{
        Destination(StarterPT());
        LookAT(StarterPT());
        // The 0.2 s pause lets the agent pick up speed before its velocity is polled for arrival.
        yield return new WaitForSeconds(.2f);
        while(nav.velocity.magnitude > 0f){
        yield return new WaitForSeconds(Time.deltaTime);
        }}

        while(player == null){
        LookAT(PlayerPT());
        yield return new WaitForSeconds(.25f);
        }

        ClearAnims();
        yield return new WaitForSeconds(.3f);

        while (player == null){
        LookAT(PlayerPT());
        yield return new WaitForSeconds(.25f);
        }
  
        nav.enabled = true;
        ChangeState(TState.START);
        }

        // A clamped enemy skips the approach entirely: it sets "Fire" and goes straight to ATTACK.
        if(clamped){
        ClearAnims();
        anim.SetBool("Fire",true);

        ChangeState(TState.ATTACK);
        }

        break;

        case TState.START:

        //Olhar para o player
        LookAT(PlayerPT());
        if(player != null){
        while (player == null){
        LookAT(PlayerPT());
        yield return new WaitForSeconds(.25f);
        }}

        // A taunt is picked from 0 to 1499: below 500 gives 1, 500 to 999 gives 2, and the rest
        // gives 3. Example: rd 1200 gives taunt 3.
        int rd = UnityEngine.Random.Range(0,1500);
        if(rd < 500){ anim.SetFloat("Taunt",1); }
        if(rd >= 500 && rd < 1000){ anim.SetFloat("Taunt",2); }
        if(rd >= 1000 && rd <= 1500){ anim.SetFloat("Taunt",3); }

        // Source 6 plays at pitch 0.7 and volume 0.35. About 1.2 s later the flags are cleared and
        // the state becomes HOVER.
        audioset.GetComponents<AudioSource>()[6].pitch = 0.7f;
        audioset.GetComponents<AudioSource>()[6].volume = 0.35f;
        audioset.GetComponents<AudioSource>()[6].PlayDelayed(0.35f);

        yield return new WaitForSeconds(1f);

        ClearAnims();

        yield return new WaitForSeconds(0.2f);

        //Hover
        ChangeState(TState.HOVER); 
        break;

        case TState.HOVER:
        
        //AI _ MATRIZ HOVER //

        if(!clamped){

        //Verifica se o inimigo não recebeu dano e continua combatendo.
        while(anim.GetInteger("Hit") != 0){
        yield return new WaitForSeconds(0.25f);}

        if(anim.GetInteger("Hit")!=5){

        if(state == TState.HOVER){
        nav.speed = 0.8f;
        }

        while (player == null){
        PlayerPT();
        yield return new WaitForSeconds(.25f);
        }

        //Repetição Combate Hover
        while(state == TState.HOVER)
        {
        //Medir o tamanho do level A e B para enquadrar a movimentação dos inimigos
        float XOver = 1.5f;
        float ZOver = 1f;

        if(level == "B"){
        XOver = 0.2f; ZOver = 0.05f;
        }

        if(player==null){ ChangeState(TState.IDLE); yield return null; continue;}
        else if(!player.activeSelf){ ChangeState(TState.IDLE); yield return null; }
        float ptX = player.transform.position.x + UnityEngine.Random.Range(-XOver,XOver);
        float ptZ = player.transform.position.z;
        if(transform.position.z >= player.transform.position.z){
        ptZ = UnityEngine.Random.Range(player.transform.position.z-ZOver, player.transform.position.z);
        }else{
        ptZ = UnityEngine.Random.Range(player.transform.position.z,player.transform.position.z+ZOver);
        }
          
        // The first leg of each round heads for the player's current position, moving pt_ini
        // there.
        Vector3 pos = player.transform.position;
        pt_ini.transform.position = pos;

        //Caminhar para o ponto 1.
        while(anim.GetInteger("Hit")!=0){
        yield return new WaitForSeconds(0.25f);
        }

        if(state == TState.HOVER){
        Destination(pt_ini.transform.position);
        }

        yield return new WaitForSeconds(0.1f);

        // Slerp's t of 10 is clamped to 1, so the enemy snaps fully to face the player each frame
        // while walking. Getting within h_dist switches to APPROACH.
        while (nav.velocity.magnitude>0){
        if(player != null){
        var rot = Quaternion.Slerp(transform.rotation,
        Quaternion.LookRotation(player.transform.position - transform.position),10);
        rot.x=0f; rot.z=0f;
        transform.rotation = rot;
        if(player==null){ ChangeState(TState.IDLE); }
        else if(!player.gameObject.activeSelf){ ChangeState(TState.IDLE); }

        if(state == TState.HOVER){
        if(PlayerDist() <= h_dist){
        ChangeState(TState.APPROACH);
        }}
        }
       
        yield return new WaitForSeconds(Time.deltaTime);
        }
                
        // A random 0.1 to 0.5 s pause between the two legs.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f,
        0.5f));

        //Looking player
        while (player == null){
        LookAT(PlayerPT());
        yield return new WaitForSeconds(.25f);
        }

        // The second point is offset along pt_ini's own axes by up to 1 unit each, so up to about
        // 1.41 from the first point.
        float rndFwd = UnityEngine.Random.Range(-1f,1f); float rndRgt = UnityEngine.Random.Range(-1f,1f);
        pt_ini.transform.position += (pt_ini.transform.forward * rndFwd + pt_ini.transform.right * rndRgt);

        //Caminhar para o ponto 2.
        while(anim.GetInteger("Hit")!=0){
        yield return new WaitForSeconds(0.25f);
        }
        if(state == TState.HOVER){
        Destination(pt_ini.transform.position);
        }

        yield return new WaitForSeconds(0.1f);

        while (nav.velocity.magnitude>0){
        if(player != null){
        var rot = Quaternion.Slerp(transform.rotation,
        Quaternion.LookRotation(player.transform.position - transform.position),10);
        rot.x=0f; rot.z=0f;
        transform.rotation = rot;
        if(player==null){ ChangeState(TState.IDLE); }
        else if(!player.gameObject.activeSelf){ ChangeState(TState.IDLE); }

        if(state == TState.HOVER){
        if(PlayerDist() <= h_dist){
        ChangeState(TState.APPROACH);
        }}
        }
        
        yield return new WaitForSeconds(Time.deltaTime);
        }
        
        yield return new WaitForSeconds(0.1f);

        // After the second leg, a 90% chance (rnd below 900) to check the range again and switch
        // to APPROACH.
        float rnd = UnityEngine.Random.Range(0,1000);
        if(rnd < 900)
        {
            if(player != null && (transform.position - player.transform.position).magnitude <= h_dist){
            ChangeState(TState.APPROACH);
            }
        }

        yield return new WaitForSeconds(.1f);

        }}}else{ ChangeState(TState.ATTACK); }

        break;

        case TState.IDLE:
        
        // Waits out hits, sets walking speed, clears flags ("Fire" for clamped), and targets the
        // enemy's own position to stop.
        while(anim.GetInteger("Hit") != 0){
        yield return new WaitForSeconds(0.25f);
        }
        
        if(state == TState.IDLE){
        nav.speed = 0.8f;
        }

        if(!clamped){
        ClearAnims();
        }else{
        anim.SetBool("Fire",true);
        }
        
        while(anim.GetInteger("Hit") != 0){
        yield return new WaitForSeconds(0.25f);
        }

        if(state == TState.IDLE){
        Destination(transform.position);
        }
        
        // After a random 0.3 to 1.3 s, a known player sends the enemy to APPROACH.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f,1.3f));

        if(player != null){
        ChangeState(TState.APPROACH);
        }

        break;

        case TState.APPROACH:   

        if(!clamped){
        //Procurar player
        while(player == null){
        LookAT(PlayerPT());
        yield return new WaitForSeconds(.25f);
        }

        ClearAnims();
      
        while(anim.GetInteger("Hit")!=0){
        yield return new WaitForSeconds(0.25f);
        }

        if(anim.GetInteger("Hit")!=5){

        if(state == TState.APPROACH){
        // Runs at 1.75. Only a player within 1 unit is walked to; farther away, the enemy returns
        // to HOVER.
        nav.speed = 1.75f;
        }
        
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f,0.7f));

        while(player == null){
        LookAT(PlayerPT());
        yield return new WaitForSeconds(.25f);
        }

        if((transform.position - player.transform.position).magnitude < 1f){
        pt_ini.transform.position = player.transform.position;     
        //Caminhar para o ponto.
        while(anim.GetInteger("Hit")!=0){
        yield return new WaitForSeconds(0.25f);
        }

        if(state == TState.APPROACH){
        Destination(pt_ini.transform.position);
        }

        }else{
        ChangeState(TState.HOVER);
        }

        yield return new WaitForSeconds(0.1f);
        
        while (nav.velocity.magnitude>0 && state == TState.APPROACH){
        yield return new WaitForSeconds(Time.deltaTime);
        }

        yield return new WaitForSeconds(0.1f);

        while(player == null){
        LookAT(PlayerPT());
        yield return new WaitForSeconds(.25f);
        }

        ClearAnims();

        // The state check stops the enemy from going on to ATTACK after the switch back to HOVER
        // above.
        if(state == TState.APPROACH){
        Quaternion rot = Quaternion.LookRotation(player.transform.position - transform.position);
        rot.x=0f; rot.z=0f;
        transform.rotation = rot;

        //Combate
        ChangeState(TState.ATTACK);
        }

        }
            }else{
            // The clamped path turns to the player without moving, so player must already be set.
            Quaternion rot = Quaternion.LookRotation(player.transform.position - transform.position);
            rot.x=0f; rot.z=0f;
            transform.rotation = rot;
            ChangeState(TState.ATTACK);
            }

        break;

        case TState.ATTACK:

        while(player==null){
        LookAT(PlayerPT());
        yield return new WaitForSeconds(.25f);
        }
        
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f,0.3f));
        
        //Back to Hover.
        if(!anim.GetBool("Dizzy")){
        while (player == null){
        LookAT(PlayerPT());
        yield return new WaitForSeconds(.25f);
        }

        //Se a distancia for maior que tantos metros.
        if((transform.position - player.transform.position).magnitude >= a_dist && !anim.GetBool("Dizzy")){
        //Verifica se o inimigo não recebeu dano e continua combatendo.
        while(anim.GetInteger("Hit") != 0){
        yield return new WaitForSeconds(0.25f);
        }

        if(!anim.GetBool("Dizzy")){
        nav.speed = 1.8f;
        pt_ini.transform.position = player.transform.position;

        //Caminhar para o ponto
        while(anim.GetInteger("Hit")!=0){
        yield return new WaitForSeconds(0.25f);
        }

        if(anim.GetInteger("Hit")!=5 && !anim.GetBool("Dizzy")){
        if(state == TState.ATTACK){
        Destination(pt_ini.transform.position);
        }

        while(player == null){
        LookAT(PlayerPT());
        yield return new WaitForSeconds(.25f);
        }

        yield return new WaitForSeconds(0.1f);

        while (nav.velocity.magnitude>0 && state == TState.ATTACK){
        if(player != null && !anim.GetBool("Dizzy")){ LookAT(PlayerPT()); }
        yield return new WaitForSeconds(Time.deltaTime);
        }}}

        }else{

        //Atacar
        if(!atacando){

        atacando = true;
        // Hands and melee weapons (arma up to 3) punch; dynamite and firearms shoot or throw.
        if(arma <= 3){
        StopCoroutine("Golpear");
        StartCoroutine(Golpear());
        }else{
        StopCoroutine("Atirar");
        StartCoroutine(Atirar());
        }
        }
        }}

        break;

        case TState.DIZZY:

        // Entering with Dizzy off, the enemy stops and sets Dizzy. After 1.6 s there is a 50%
        // chance of source 9, then the tonto effect spawns just above its height. After 3.4 s more
        // it returns to IDLE.
        if(!anim.GetBool("Dizzy")){
        nav.speed = 0f;
        ClearAnims();
        AnimarBool("Dizzy",true);

        yield return new WaitForSeconds(1.6f);

        float rd2 = UnityEngine.Random.Range(0f,1000f);

        if(rd2 > 500f){
            audioset.GetComponents<AudioSource>()[9].pitch = 0.85f;
            audioset.GetComponents<AudioSource>()[9].volume = 0.3f;
            audioset.GetComponents<AudioSource>()[9].PlayDelayed(0.5f);
        }
        m_tonto = Instantiate(tonto,transform.position + new Vector3(0f,transform.localScale.y+0.1f,0f),transform.rotation);
        m_tonto.transform.parent = transform;
        Destroy(m_tonto,3f);

        yield return new WaitForSeconds(3.4f);

        ClearAnims();
        // Direct write, because ChangeState cannot leave DIZZY. A LIFTED or DIE state set
        // meanwhile by something else is kept.
        if(state != TState.LIFTED && state != TState.DIE){
        state = TState.IDLE;
        }
        }else{
        // If Dizzy was already on, the enemy waits until something clears it, then returns to
        // IDLE.
        yield return new WaitWhile(() => anim.GetBool("Dizzy"));
        ClearAnims();
        if(state != TState.LIFTED && state != TState.DIE){
        state = TState.IDLE;
        }
        }

        break;

        case TState.LIFTED:

        // No behaviour here; the state holds until written elsewhere.
        break;

        case TState.WAIT: 

        // Each frame the enemy is pinned 0.6 units along -x from the boat centre and faces the
        // player. With no player known yet, CheckPlayer has set IDLE and there is nobody to face.
        if(boat!=null){ 
        CheckPlayer(); 
        if(player==null){ break; }
        Vector3 DstBoat = new Vector3(-0.6f,0f,0f);
        transform.rotation = boat.transform.rotation;
        Quaternion nr = Quaternion.LookRotation(player.transform.position - transform.position);
        nr.x=0f; nr.z=0f;
        transform.rotation = nr;
        Vector3 nz = transform.position;
        nz.x = boat.transform.position.x;
        nz.z = boat.transform.position.z;
        transform.position = nz + DstBoat; } 

        break;

        case TState.ABOARD:

        if(boat!=null && !abordou){
        CheckPlayer();
        transform.rotation = boat.transform.rotation;
        float mag=0f;
        // The enemy walks at 0.7 units/s toward the player, turning after them each step, until
        // within 0.45, then takes over the player's boat. abordou stops this from repeating.
        while(true){
        Quaternion nr = Quaternion.LookRotation(player.transform.position - 
        transform.position);
        nr.x=0f; nr.z=0f;

        transform.rotation = nr;
        transform.position += transform.forward * 0.7f * Time.deltaTime;
        mag = (transform.position - player.transform.position).magnitude;
        if(mag <= 0.45f){
        break;
        }
        if(!anim.GetBool("Forward")){
        anim.SetBool("Forward",true);
        }
        yield return new WaitForSeconds(Time.deltaTime);
        }

        anim.SetBool("Forward",false);
        // The player must carry PlayerSrc; its boat becomes this enemy's boat.
        boat = player.GetComponent<PlayerSrc>().boat;
        abordou = true;
        }

        break;

        }}
        // One frame between passes. States that never yield, such as WAIT and LIFTED, therefore
        // run once per frame.
        yield return new WaitForSeconds(Time.deltaTime);
        }
    yield return null;
    }
    
    //Destrói o tonto
    public void TontoDestroy(){
    // Removes the dizzy effect early if it still exists.
    if(m_tonto!=null){
    Destroy(m_tonto);
    }
    }

    IEnumerator Atirar(){

    bool ignore=false;
    // A mounted enemy does not fire when the player's root is more than 0.1 behind the horse on x,
    // and it clears atacando right away.
    if(_horse != null){
    if(player.transform.root.position.x <= _horse.transform.position.x - 0.1f){
    atacando = false;
    ignore = true;
    }}

    if(state != TState.DIZZY && atacando && !ignore)
    {

    LookAT(PlayerPT());
    while (player == null){
    LookAT(PlayerPT());
    yield return new WaitForSeconds(.25f);
    }
    
    if(state != TState.DIZZY)
    {

    ClearAnims();
    anim.SetBool("Shoot",true);

    // The rifle swaps the carried weapon for rifle_aim. Dynamite waits 0.2 s and other weapons 0.5
    // s before the shot.
    if(arma==6){ rifle_aim.SetActive(true); arma_obj.SetActive(false); }
    if(arma==4){
    yield return new WaitForSeconds(.2f);
    }else{
    yield return new WaitForSeconds(.5f);
    }

    if(state != TState.DIZZY)
    {

    GameObject tr=null;
    // A projectile spawns only if "Shoot" is still set, so a hit that clears the flags during the
    // wait cancels the shot. Dynamite gets a forward push of 15000 times deltaTime.
    if(arma == 4 && anim.GetBool("Shoot")){
    tr = Instantiate(dinamite,transform.position + new Vector3(0,.55f,0) + transform.forward*.5f + transform.right*.05f,transform.rotation);
    Rigidbody rr = tr.GetComponent<Rigidbody>();
    rr.AddForce(transform.forward * 15000f * Time.deltaTime);
    }

    if(arma == 5 && anim.GetBool("Shoot")){
    tr = Instantiate(tr_pistol,transform.position + new Vector3(0,.41f,0) + transform.forward*.5f +
    transform.right*.05f,transform.rotation);
    }

    if(arma == 6 && anim.GetBool("Shoot")){
    tr = Instantiate(tr_rifle,transform.position + new Vector3(0,.41f,0) + transform.forward*.5f +
    transform.right*.05f,transform.rotation);
    }

    if(arma == 7 && anim.GetBool("Shoot")){
    tr = Instantiate(tr_doze,transform.position + new Vector3(0,.47f,0) + transform.forward*.53f +
    transform.right*.04f,transform.rotation);
    }

    // The enemy is recorded as dono, which makes OnTriggerEnter ignore this enemy's own shots.
    if(tr!=null){
    if(tr.GetComponent<TiroSrc>()){
    tr.GetComponent<TiroSrc>().dono = gameObject;
    }
    if(tr.GetComponent<DinamiteSrc>()){
    tr.GetComponent<DinamiteSrc>().dono = gameObject;
    }
    }

    yield return new WaitForSeconds(.5f);

    if(state != TState.DIZZY){
    // 80% chance (rd below 800) to fall back to IDLE after the shot. atacando is cleared 0.5 s
    // later.
    int rd = UnityEngine.Random.Range(0,1000);

    if(rd < 800)
    {
    StopCoroutine("Atirar");

    ChangeState(TState.IDLE);

    }

    yield return new WaitForSeconds(.5f);

    atacando = false;
    }
    }}}
    }

    //Golpes
    IEnumerator Golpear()
    {
    if(state != TState.DIZZY)
    {

    LookAT(PlayerPT());
    while (player == null){
    LookAT(PlayerPT());
    yield return new WaitForSeconds(.25f);
    }

    // The player must carry PlayerSrc. No punch is thrown once the player's health is zero or
    // less.
    if(player != null && player.GetComponent<PlayerSrc>().health > 0f && state != TState.DIZZY)
    {

    yield return new WaitForSeconds(0.1f);

    AnimarBool("Punch",true);

    yield return new WaitForSeconds(0.1f);

    //Tempo para dar o dano.
    if(anim.GetBool("Punch") 
    && anim.GetInteger("Hit")==0  
    && !anim.GetBool("Die") 
    && state != TState.DIZZY
    && player != null 
    && player.activeSelf 
    && PlayerDist() < 0.47f
    && arma <= 3
    ){
    player.GetComponent<PlayerSrc>().Danos(gameObject);
    audioset.GetComponents<AudioSource>()[4].Play();
    }

    }
    //Clear

    yield return new WaitForSeconds(.4f);

    if(state != TState.DIZZY){
    LookAT(PlayerPT());
    ClearAnims();
    }

    }

    // Cleared on every exit, so ATTACK can start a new attack.
    atacando=false;
    int rd = UnityEngine.Random.Range(0,1000);
    }


    //Andando
    IEnumerator Walk()
    {
    // Every 0.1 s, agent velocity is mapped to locomotion flags. ClearAnims runs only when the
    // wanted flag is not yet set, so other flags are not reset on every tick.
    while(!morreu)
    {
    if(anim.speed!=0f)
    {
        if(nav.velocity.magnitude > 0f)
        {
        anim.SetBool("Punch",false);
        anim.SetBool("Shoot",false);
        //Frente e trás
        if(state==TState.START || state==TState.INTRO || state==TState.POSIT){ side = "Frt"; }

        if(side == "Frt")
        {
            if(nav.speed > 1f){
            if(!anim.GetBool("Run")){
            ClearAnims();
            anim.SetBool("Run",true);
            }
            }else{
            if(!anim.GetBool("Forward")){
            ClearAnims();
            anim.SetBool("Forward",true);
            }
            }
        }

        if(state!=TState.START && state!=TState.INTRO && state != TState.POSIT){
        if(side == "Trz"){
            if(!anim.GetBool("Backward")){
            ClearAnims();
            anim.SetBool("Backward",true);
            }
        }
        }

        }else{
        // Stopping clears locomotion flags except in POSIT, whose direct walk sets "Forward"
        // itself.
        if(state!=TState.POSIT){
        anim.SetBool("Backward",false);
        anim.SetBool("Forward",false);
        anim.SetBool("Run",false);
        }
        }
    }
    yield return new WaitForSeconds(.1f);
    }
    }

    //Sons de passos
    IEnumerator FootSteps()
    {
    // While moving, the step sound (source 3) plays every 0.3 s going forward or 0.2 s going
    // backward. ftime keeps its last value between checks.
    float ftime = .3f;
    while(!morreu)
    {
    if(nav.velocity.magnitude > 0 && anim.GetBool("Forward")){
    audioset.GetComponents<AudioSource>()[3].Play();
    ftime = .3f;
    }
    if(nav.velocity.magnitude > 0 && anim.GetBool("Backward")){
    audioset.GetComponents<AudioSource>()[3].Play();
    ftime = .2f;
    }
    yield return new WaitForSeconds(ftime);
    }
    }

    //Recebe dano
    void OnTriggerEnter(Collider other)
    {
    if(level=="B")
    {
    // In level B, a knocked-down enemy that touches a block trigger falls to its death, with the
    // current player credited.
    if(other.name=="block_up" || other.name=="block_down"){
    if(anim.GetInteger("Hit")==5){
    cair = true;
    StartCoroutine(Die(player));
    }
    }
    }

    if(!locked){
    // For a "Strike" collider that is not this enemy's own, the text after the first '-' is looked
    // up by name and damages the enemy as "Foots". The name needs at least one '-'.
    if(other.name.Contains("Strike"))
    {
    if(other.transform.parent!=transform){
    string[] nm = other.name.Split('-');
    Danos(GameObject.Find(nm[1]),"Foots");
    }
    }else{
    // Own shots are ignored. The shot's effect and collider are switched off so it hits only once.
    if(other.gameObject.tag == "Tiro" && !morreu && 
    other.gameObject.GetComponent<TiroSrc>().dono!=gameObject){
    other.gameObject.transform.Find("Shot_001_FX").gameObject.SetActive(false);
    other.gameObject.GetComponent<Collider>().enabled = false;
    Hit(other.gameObject.GetComponent<TiroSrc>().dono);
    }
    if(other.gameObject.tag == "Golpe" && !morreu){
    Hit(other.gameObject.transform.parent.gameObject);
    }
    // Touching the player while circling or approaching switches straight to ATTACK.
    if(other.gameObject.tag == "Player"){
    if(state == TState.HOVER || state == TState.APPROACH){
    PlayerPT();
    ChangeState(TState.ATTACK);
    }
    }
    // A "Buffalo" contact kills outright, with the current player credited.
    if(other.gameObject.tag == "Buffalo"){
    health = 0f;
    StartCoroutine(Die(player));
    }
    }
    }
    }

    //Lock
    public void Hit(GameObject outro,string tmp_arma=""){

    // Ignored while locked, when the state's numeric value is 0, or during a knock-down (Hit 5).
    if(locked){ return; }

    if((int)state == 0){ return; } 

    if(anim.GetInteger("Hit")==5){ return;  }
    
    CancelInvoke("UnLocked");
    locked = true;
    // The body is made kinematic for the reaction; HitRet turns it dynamic again for a live,
    // non-clamped enemy.
    if(
    GetComponent<Rigidbody>()!=null 
    && state != TState.LIFTED
    && !clamped
    ){
    GetComponent<Rigidbody>().isKinematic = true;
    }
    //retira o tonto pra n bugar
    tontear = false;
    anim.SetBool("Dizzy",false);
    if(m_tonto!=null){
    Destroy(m_tonto);
    }
    // Direct write, because ChangeState cannot leave DIZZY.
    if(state == TState.DIZZY){
    state = TState.IDLE;
    }

    ClearAnims();
    StopCoroutine("Atirar");
    StopCoroutine("Golpear");
    atacando=false;

    ClearAnims();
    string ar = string.Empty;
    // Any attack in progress stops, the agent stops, and the enemy holds still while reacting.
    Destination(transform.position);

    anim.SetBool("Forward",false);
    anim.SetBool("Punch",false);
    StopCoroutine("Golpear");
    nav.speed = 0f;
    if(outro.tag == "Player"){
    ar = outro.GetComponent<PlayerSrc>().ar_nome;
    }
    

    //Bloquear
    block = false;
    if(block && ar != "Pistol" && ar != "Rifle" && ar != "Shotgun"){
    model.transform.Find("audios").GetComponents<AudioSource>()[7].Play();
    Quaternion nr = Quaternion.LookRotation(outro.transform.position - transform.position);
    nr.x=0f; nr.z=0f;
    transform.rotation = nr;
    this.transform.position += transform.forward * -0.07f;
    }else{
    // Reaction length. 1.5 s, from a sole kick or Wood, means a knock-down; 1 s means a light
    // stagger.
    float timer = 1f;

    //Damage Effect
    Cor();
    //Damage Effect

    if(outro.tag == "Player"){
    ar = outro.GetComponent<PlayerSrc>().ar_nome;
    // A hit from a jumping player counts as "Foots".
    if(outro.GetComponent<PlayerSrc>().Pulando()){
    ar="Foots";
    }
    int rd = UnityEngine.Random.Range(0,1000);
    // 50% chance to lock onto this player for 5 s. lock_plr keeps CheckPlayer from retargeting
    // until UnlockPlr runs.
    if(rd < 500){  player = outro; lock_plr=true; Invoke("UnlockPlr",5f); }
    Quaternion nr = Quaternion.LookRotation(outro.transform.position - transform.position);
    nr.x=0f; nr.z=0f;
    transform.rotation = nr;
    Destroy(Instantiate(impact,transform.position + transform.forward*0.17f + new Vector3(0f,0.415f,0f),transform.rotation),0.15f);
    
    if(ar=="Foots"){ //Bateu de sola!
    locked = true;
    timer = 1.5f;
    // Knock-back is 0.4 for a sole kick and 0.07 for firearms. For melee it is 0.07 only while
    // ls_hit is 0, which is true only before the enemy's first light hit.
    this.transform.position += transform.forward * -0.4f;
    }else{

    if(outro.GetComponent<PlayerSrc>().arma==5
    || outro.GetComponent<PlayerSrc>().arma==6
    || outro.GetComponent<PlayerSrc>().arma==7){
    this.transform.position += transform.forward * -0.07f;
    }else{

    if(ls_hit==0){
    this.transform.position += transform.forward * -0.07f;
    }
    }
    } //Sola

    } //Player
    
    //Dano
    string tp = "Hands";
    if(outro.tag=="Player"){
    tp = outro.GetComponent<PlayerSrc>().ar_nome;
    }else{
    if(outro.tag=="Dinamite"){
    tp = "Dynamite";
    }else{
    if(outro.tag=="Explosive"){
    tp = "Explosive";
    }
    }
    }
    if(tmp_arma!=string.Empty){
    tp = tmp_arma;
    }
    // Health drops by the amount DanosSrc gives for the inherited tipo and this damage type.
    health = health - new DanosSrc().Danos(tipo,tp);
    // While GameSrc reports em_horse or em_boat, any hit is lethal.
    if(GameObject.Find("Game").GetComponent<GameSrc>().em_horse){//Dano p cavalo
    health = 0;
    }
    if(GameObject.Find("Game").GetComponent<GameSrc>().em_boat){ //Dano p boat
    health = 0;
    }
    if(outro.tag=="Player"){
    outro.GetComponent<PlayerSrc>().Bateu(gameObject);
    // Bare-hand hits advance the combo. Trace: at 3, 3 is written and it becomes 4; the next hit
    // writes 4, it becomes 5 and resets to 0. Each hit restarts ResetPunch.
    if(tp == string.Empty || tp == "Hands"){
    outro.GetComponent<Animator>().SetFloat("Punch",punch_nro);
    punch_nro++;
    StopCoroutine("ResetPunch");
    StartCoroutine("ResetPunch", outro);
    if(punch_nro == 5.0f){ punch_nro=0.0f; }
    }} //Dano no Player
    
    // Kill credit for a player's dynamite goes to the thrower.
    if(outro.tag == "Dinamite"){
    if(
    outro.GetComponent<DinamiteSrc>().dono != null
    && outro.GetComponent<DinamiteSrc>().dono.GetComponent<PlayerSrc>()
    ){
    outro.GetComponent<DinamiteSrc>().dono.GetComponent<PlayerSrc>().Bateu(gameObject);
    // Kill credit for a player's dynamite goes to its thrower, as for an explosive below.
    outro = outro.GetComponent<DinamiteSrc>().dono;
    }
    }
    // The same credit rule for explosives; the object named "ForteA" holds its owner in
    // ForteA_Src, the others in ExplosivoSrc.
    if(outro.tag == "Explosive"){
    if(outro.name == "ForteA"){
    if(
    outro.GetComponent<ForteA_Src>().dono != null
    && outro.GetComponent<ForteA_Src>().dono.GetComponent<PlayerSrc>()
    ){
    outro.GetComponent<ForteA_Src>().dono.GetComponent<PlayerSrc>().Bateu(gameObject);
    outro = outro.GetComponent<ForteA_Src>().dono;
    }
    }else{
    if(
    outro.GetComponent<ExplosivoSrc>().dono != null
    && outro.GetComponent<ExplosivoSrc>().dono.GetComponent<PlayerSrc>()
    ){
    outro.GetComponent<ExplosivoSrc>().dono.GetComponent<PlayerSrc>().Bateu(gameObject);
    outro = outro.GetComponent<ExplosivoSrc>().dono;
    }
    }}

    // At zero health Die starts, and its first run sets DIE, so the state changes below are
    // ignored.
    if(health <= 0){
    StartCoroutine (Die(outro));
    }else{
    if(ar=="Wood"){
    timer = 1.5f;
    }
    if(timer==1.5f){
    // Knock-down: state is written as NONE, the agent stops, "Hit" is set to 5 and source 2 plays.
    // The lock lasts 1.7 s.
    state = TState.NONE;
    nav.SetDestination(transform.position);
    nav.speed = 0f;
    anim.SetInteger("Hit",5);
    audioset.GetComponents<AudioSource>()[2].PlayDelayed(.1f);
    if(health <= 25){
    tontear = true;
    }
    Invoke("UnLocked",1.7f);
    }else{
    // Light hit: plays the next animation in the 1 to 4 cycle and source 1, unlocking after 0.3 s.
    // In both cases HitRet runs once the timer ends.
    ls_hit++;  
    if(ls_hit >= 5){
    ls_hit=1;
    }
    anim.SetInteger("Hit",ls_hit);
    audioset.GetComponents<AudioSource>()[1].PlayDelayed(.21f);
    Invoke("UnLocked",0.3f);
    }
    CancelInvoke("HitRet");
    Invoke("HitRet",timer);
    }}
    // Usually leads to IDLE, or ABOARD when the enemy has a boat.
    if(!tontear){
    if(boat == null){
    ChangeState(TState.IDLE);
    }else{
    ChangeState(TState.ABOARD);
    }
    }else{
    // Restarting AI abandons its current wait, so DIZZY runs at once.
    StopCoroutine("AI");
    ChangeState(TState.DIZZY);
    StartCoroutine("AI");
    }
    }

    IEnumerator ResetPunch(GameObject outro)
    {
        // Zeroes the combo on the enemy and the player's Animator 1.2 s after the last bare-hand
        // hit.
        yield return new WaitForSeconds(1.2f);

        if(outro!=null){
        punch_nro = 0f;
        outro.GetComponent<Animator>().SetFloat("Punch",punch_nro);
        }
    }

    //Return Hit
    void HitRet()
    {
    // Ends the hit reaction and schedules HitBack 1 s later.
    punch_nro=0f;
    anim.SetInteger("Hit",0);
    Invoke("HitBack",1f); 
    if(health > 0 && !clamped)
    GetComponent<Rigidbody>().isKinematic = false;
    }

    void UnLocked(){ locked=false;}

    void HitBack()
    {
    StopCoroutine("Golpear");
    //Continuar processo.
    if(state != TState.DIZZY){
    // Restores walking speed unless the enemy is dizzy.
    nav.speed = 0.8f;
    }
    atacar=false; pronto=false;
    }

    //Morrer
    public IEnumerator Die(GameObject outro)
    {
        locked = true;
        morreu=true;
        
        Destination(transform.position);
        anim.SetBool("Forward",false);
        anim.SetBool("Punch",false);
        StopCoroutine("Golpear");
        nav.speed=0f;

        // The DIE check makes the teardown run once; later calls only stop the agent and clear
        // flags.
        if(state != TState.DIE){
        state = TState.DIE;
        //Morrer
        if(transform.root.name=="Horse_saddled_ini"){
        transform.root.GetComponent<HorseManSrc>().morto = true;
        }
        transform.SetParent(null);

        //Se cair da montanha
        if(SceneManager.GetActiveScene().name == "Level_B" && cair){
        transform.SetParent(GameObject.Find("TerrainA").transform,true);
        }

        if(_horse != null){
        perna_l.transform.localScale = _perna_l;
        perna_r.transform.localScale = _perna_r;
        }

        // A fall death in level B gets gravity and its CharacterController. Other deaths are
        // pinned kinematic, 0.05 below the terrain outside level B.
        if(cair && level=="B"){
        if(!clamped){
        GetComponent<Rigidbody>().isKinematic = false;
        }
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<CharacterController>().enabled = true;
        }else{
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<CharacterController>().enabled = false;
        }
        Vector3 ps = transform.position;
        if(level!="B"){
        ps.y = Terrain.activeTerrain.SampleHeight(transform.position) - 0.05f;
        }
        transform.position = ps;
        nav.enabled = false;
        // Resets the killer's punch combo on their Animator.
        if(outro!=null && outro.GetComponent<Animator>()){
        outro.GetComponent<Animator>().SetFloat("Punch",0f);
        }

        morreu = true;
        StopCoroutine("Die");
        StopCoroutine("Golpear");
        // AI was started by name, so this stops it; the other loops end once morreu is set.
        StopCoroutine("AI");

        anim.SetBool("Punch",false);
        anim.SetBool("Shoot",false);
        anim.SetBool("Forward",false);
        anim.SetInteger("Hit",0);
        anim.SetBool("Die",true);
        low.GetComponent<Animator>().SetBool("Die",true);
        health = 0;
        GetComponent<Collider>().enabled = false;
        audioset.GetComponents<AudioSource>()[0].Play();
        // Only a killer that carries PlayerSrc is told through Matou.
        if(outro != null)
        if(outro.GetComponent<PlayerSrc>()){
        outro.GetComponent<PlayerSrc>().Matou(gameObject);
        }
     
        // Timeline: effect at 0.4 s, model hidden 1.6 s later, drop and cleanup 1 s after that,
        // and the object destroyed 1 s later still.
        yield return new WaitForSeconds(.4f);

        Destroy(Instantiate(dieEffect,transform.position+new Vector3(0,.1f,0),transform.rotation),.5f);

        yield return new WaitForSeconds(1.5f+.1f);

        if(model!=null){
            model.SetActive(false);
            if(model.transform.Find("char04_hat")){
            model.transform.Find("char04_hat").gameObject.SetActive(false);
            }}

        yield return new WaitForSeconds(1f);

        // A weapon is dropped only if gerar is set and the level is not complete. It lies 0.18
        // above the terrain and keeps the remaining uses of a weapon with a count (Wood); any
        // other gets its table's uses.
        if(gerar && !GameObject.Find("Game").GetComponent<GameSrc>().complete){
        // The pickup is placed 0.18 above the terrain and keeps the weapon class and name.
        GameObject ob = Instantiate(armas,new Vector3(transform.position.x,
            Terrain.activeTerrain.SampleHeight(transform.position) + 0.18f,
            transform.position.z),transform.rotation);
        ob.GetComponent<ArmasSrc>().Arma(arma,ar_nome);
        if(usos > 0){ ob.GetComponent<ArmasSrc>().usos = usos; }
        }

        Destroy(pt_ini,.1f);

        if(low!=null){
        low.SetActive(false);
        }
        //Spawn das Ordas.
        if(tag == "Inimigo"){
        GameObject.Find("Game").GetComponent<GameSrc>().Ordas();
        }
        if(gameObject!=null)
        Destroy(gameObject,1f);

        }
    }

    //Danos
    public void Danos(GameObject outro,string tmp_arma=""){
    //Tiro.
    if(outro.gameObject.tag=="Dinamite"){
    Hit(outro,tmp_arma);
    }
    if(outro.gameObject.tag=="Explosive"){
    Hit(outro,tmp_arma);
    }
    if(outro.gameObject.tag=="Player")
    Hit(outro,tmp_arma);
    }

    /// <summary>
    /// Runs every frame so the low body matches the main animator's rotation, speed and parameters.
    /// </summary>
    void LateUpdate(){
    low.transform.rotation = GetModel().transform.rotation;
    Animator lowA = low.GetComponent<Animator>();
    lowA.speed = anim.speed;
    lowA.SetBool("Backward",anim.GetBool("Backward"));
    lowA.SetBool("Forward",anim.GetBool("Forward"));
    lowA.SetBool("Shoot",anim.GetBool("Shoot"));
    // Once health reaches 0, "Die" is forced on the low body even before the main animator sets
    // it.
    if(health>0){
    lowA.SetBool("Die",anim.GetBool("Die"));
    }else{
    lowA.SetBool("Die",true);
    }
    lowA.SetBool("Punch",anim.GetBool("Punch"));
    lowA.SetBool("Block",anim.GetBool("Block"));
    lowA.SetInteger("Hit",anim.GetInteger("Hit"));
    lowA.SetFloat("Weapon",anim.GetFloat("Weapon"));
    lowA.SetFloat("Taunt",anim.GetFloat("Taunt"));
    lowA.SetBool("Run",anim.GetBool("Run"));
    lowA.SetBool("Hostaged",anim.GetBool("Hostaged"));
    lowA.SetBool("Dizzy",anim.GetBool("Dizzy"));
    lowA.SetBool("Lift",anim.GetBool("Lift"));
    lowA.SetBool("Ground",anim.GetBool("Ground"));
    if(morreu){
    arma=0;
    }
    }

    void Repos(){
    }

    public void Original(){
    // Returns the enemy to the grounded spawn position recorded in Start.
    transform.position = orig;
    }
}
