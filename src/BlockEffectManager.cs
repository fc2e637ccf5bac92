/*
 * Builds pools of ready-made effect objects once, in Start, by cloning a template for each effect
 * type and parenting every clone under this object. Three pools take their template from a static
 * field, filled by searching loaded objects and assets. The other pools clone templates held by
 * the assigned blockManager, which must be set before Start runs.
 */
using UnityEngine;

public class BlockEffectManager : MonoBehaviour {

	public BlockManager		blockManager;

	// Use this for initialization
	void Start () {
	    // 99 copies per pool; the damage and enemy-explosion pools use a fixed 5 instead.
	    var count = 99;
		
		
		// 解放エフェクトプール作成
		{
			// Clearing first makes index i match the clone added in the same iteration, e.g. the
			// third Add lands at index 2.
			ReleaseEffect.effectList.Clear();
			
			// オリジナル生成
			if (ReleaseEffect.original == null) {
				// The search includes project assets, so a prefab can serve as the template; it
				// throws if no ReleaseEffect exists at all, and being static the template is
				// reused on later Starts.
				ReleaseEffect.original = FindObjectsOfTypeIncludingAssets(typeof(ReleaseEffect))[0] as ReleaseEffect;
			}
			
			for(int i = 0 ; i < count ; i++ ){
				ReleaseEffect.effectList.Add (Instantiate (ReleaseEffect.original) as ReleaseEffect);
				ReleaseEffect.effectList[i].transform.parent = transform;
			}
		}
		
		{
			for(int i = 0 ; i < count ; i++ ){
				// These lists are not cleared here, so effectList[i] refers to the new clone only
				// while the list was empty on entry.
				blockManager.lineXReleaseEffect.effectList.Add (Instantiate (blockManager.lineXReleaseEffect) as LineReleaseEffect);
				blockManager.lineXReleaseEffect.effectList[i].transform.parent = transform;
			}
		}
		
		{
			for(int i = 0 ; i < count ; i++ ){
				blockManager.lineYReleaseEffect.effectList.Add (Instantiate (blockManager.lineYReleaseEffect) as LineReleaseEffect);
				blockManager.lineYReleaseEffect.effectList[i].transform.parent = transform;
			}
		}
		
		{
			for(int i = 0 ; i < count ; i++ ){
				blockManager.nineReleaseEffect.effectList.Add (Instantiate (blockManager.nineReleaseEffect) as NineReleaseEffect);
				blockManager.nineReleaseEffect.effectList[i].transform.parent = transform;
			}
		}
		
		{
			for(int i = 0 ; i < count ; i++ ){
				blockManager.rainbowBlockEffect.effectList.Add (Instantiate (blockManager.rainbowBlockEffect) as RainbowBlockEffect);
				blockManager.rainbowBlockEffect.effectList[i].transform.parent = transform;
			}
		}
		
		{
			for(int i = 0 ; i < 5 ; i++ ){
				blockManager.damageEffect.effectList.Add (Instantiate (blockManager.damageEffect) as DamageEffect);
				blockManager.damageEffect.effectList[i].transform.parent = transform;
			}
		}
		
		{
			for(int i = 0 ; i < count ; i++ ){
				blockManager.timeBombBlockEffect.effectList.Add (Instantiate (blockManager.timeBombBlockEffect) as TimeBombBlockEffect);
				blockManager.timeBombBlockEffect.effectList[i].transform.parent = transform;
			}
		}
		
		// 敵爆破エフェクトプール作成
		{
			EnemyExplosion.effectList.Clear();
			
			// オリジナル生成
			if (EnemyExplosion.original == null) {
				EnemyExplosion.original = FindObjectsOfTypeIncludingAssets(typeof(EnemyExplosion))[0] as EnemyExplosion;
			}
			
			for(int i = 0 ; i < 5 ; i++ ){
				EnemyExplosion.effectList.Add (Instantiate (EnemyExplosion.original) as EnemyExplosion);
				EnemyExplosion.effectList[i].transform.parent = transform;
			}
		}
		
		// タイプ変更エフェクトプール作成
		{
			TypeChangeEffect.effectList.Clear();
			
			// オリジナル生成
			if (TypeChangeEffect.original == null) {
				TypeChangeEffect.original = FindObjectsOfTypeIncludingAssets(typeof(TypeChangeEffect))[0] as TypeChangeEffect;
			}
			
			for(int i = 0 ; i < count ; i++ ){
				TypeChangeEffect.effectList.Add (Instantiate (TypeChangeEffect.original) as TypeChangeEffect);
				TypeChangeEffect.effectList[i].transform.parent = transform;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
