/*
 * Mirrors an owning character's life, gauge rate, combo count and stun charge into public fields
 * every frame, after resetting them to zero at Start.
 */
using UnityEngine;

public class DispParameter : MonoBehaviour {

    public int mLife = 0;
    public float mGaugeRate = 0.0f;
    public int mHit = 0;
    public float mStun = 0.0f;

    public CharacterCore Owner;

    void Awake()
    {
    }

	void Start () {
        Init();
    }
	
	void Update () {
        Exec();
    }

    /// <summary>
    /// Without an Owner the fields keep their last values.
    /// </summary>
    public void Exec()
    {
        if (Owner == null)
            return;

        mLife = Owner.mStatus.Life;
        mGaugeRate = Owner.GaugeRate;
        mHit = Owner.PlayerCombo;
        mStun = Owner.mStatus.StunCharge;
    }

    public void Init()
    {
        mLife = 0;
        mGaugeRate = 0.0f;
        mHit = 0;
        mStun = 0.0f;
    }

}
