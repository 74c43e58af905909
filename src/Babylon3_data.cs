/*
 * Drives a character's face: mouth shapes come from vowel clips, a jaw clip is kept in step with
 * the voice audio, and a face clip can be played directly. At play start it takes the Animation
 * and AudioSource on the object. If the AudioSource had to be added, it builds the vowel clip
 * names from the character's path name and loads a FacialAnimParam resource, whose clips are
 * copied into the Animation and whose voice names and flags fill mVoiceParam. Each frame, Update
 * turns mVowelValue into a vowel, cross-fades to that vowel's clip when the vowel changes, and
 * pins the jaw clip's time to the voice's playback time. The other classes are components holding
 * serialized lists of action, animation, attack, template and audio data, found by name with a
 * linear search. ActionList also rewrites button, cooldown and state data when a skill is
 * equipped, and groups combo actions.
 */
using UnityEngine;
using System.Collections.Generic;

#region [FacialAnim]
[ExecuteInEditMode]
public class FacialAnim : MonoBehaviour
{
    public const string voicePath = "Assets/Animation/VOICE";
    public const string JawOutputExt = "JawV";

    /// <summary>
    /// Values for AnimationState.layer: FacialPlay puts face clips on 10 and VowelPlay puts vowel
    /// clips on 14. Facial clips then sit on their own layers, so Play's default same-layer stop
    /// does not cut off body clips on other layers.
    /// </summary>
    public const int EyeMFacialAnimLayer = 10;
    public const int JawMFacialAnimLayer = 11;
    public const int JawVFacialAnimLayer = 13;
    public const int VowelLayer = 14;

    /// <summary>
    /// NONE is 0, then A, I, U, E, O; NUM is the count (6) and sizes mVowelAnimNames, so every
    /// value below NUM indexes one slot.
    /// </summary>
    public enum eVowel
	{
		NONE=0,
		A,
		I,
		U,
		E,
		O,
		NUM,
	};

    [System.Serializable]
    public struct ChrVowelAXml
    {
        public float[] VowelAs;
        /// <summary>
        /// Copies each element into a new array, so later writes to src do not reach VowelAs; a
        /// null src throws on src.Length.
        /// </summary>
        public ChrVowelAXml(float[] src)
        {
            VowelAs = new float[src.Length];
            for (int i = 0; i < src.Length; i++)
                VowelAs[i] = src[i];
        }
    }

    public Animation mAnim = null;
    public AudioSource mVoice = null;

    /// <summary>
    /// Fade length in seconds given to CrossFade in VowelPlay; defaults to 0.1.
    /// </summary>
    public float InterTime { get { return mInterTime; } set { mInterTime = value; } }
    private float mInterTime = 0.1f;
    /// <summary>
    /// While true, Update calls JawStop as soon as the AudioSource stops playing; JawStop sets it
    /// back to false.
    /// </summary>
    private bool isVoicePlay = false;
    /// <summary>
    /// Clip-name suffixes indexed by eVowel value; index 0 is used for NONE.
    /// </summary>
    public static readonly string[] VowelAnimNames = { "_vowel_n", "_vowel_a", "_vowel_i", "_vowel_u", "_vowel_e", "_vowel_o" };
    /// <summary>
    /// Searched by GetDefaultVowelIdx; E and O are not in this table, so they give -1.
    /// </summary>
    public static readonly eVowel[] DefaultVowel = 
    { 
        eVowel.NONE, eVowel.I, eVowel.U, eVowel.A 
    };
    public static readonly float[] DefaultVowelRate = 
    { 
        0.0f,0.375f,0.75f,1.0f
    };
    /// <summary>
    /// For each eVowel slot, the vowel whose clip that slot uses by default: E reuses the U clip
    /// and O reuses the A clip.
    /// </summary>
    public static readonly eVowel[] DefaultVowelAnim = 
    { 
        eVowel.NONE, eVowel.A, eVowel.I, eVowel.U, eVowel.U, eVowel.A 
    };
    /// <summary>
    /// Full clip name for each eVowel, read by VowelPlay with the vowel as index; filled by
    /// SetVowelAnimNames or SetDefaultVowelAnimNames.
    /// </summary>
    public string[] mVowelAnimNames = new string[(int)eVowel.NUM];
	
    /// <summary>
    /// Names and Actives are parallel arrays matched by index; the constructor stores both
    /// references as given, without copying.
    /// </summary>
    [System.Serializable]
    public struct VoiceParam
    {
        public string[] Names;
        public bool[] Actives;

        public VoiceParam(string[] Names, bool[] Actives)
        {
            this.Names = Names; this.Actives = Actives;
        }
    };
    public VoiceParam  mVoiceParam = new VoiceParam();

    void OnDestroy()
    {
    }

	/// <summary>
	/// ExecuteInEditMode also runs Start in the editor, so the isPlaying check limits setup to play
	/// mode.
	/// </summary>
	void Start()
	{
	    if( Application.isPlaying )
        {
	        mAnim = GetComponent<Animation>();
	        mVoice = GetComponent<AudioSource>();
            if (mVoice == null)
            {
	            mVoice = gameObject.AddComponent<AudioSource>();

                string name = CharacterSystem.GetPathName(transform.name);

                // With an empty path name nothing is loaded and the vowel names keep their
                // previous values.
                if (name != string.Empty)
                {
                    SetDefaultVowelAnimNames(name);
                    SetFacialAnimation(this, name);
                }
            }
        }
	}

    void Update()
    {
		// Nothing runs while no jaw clip is set, including the vowel change and the voice sync
		// below.
		if( mJawVAnim == null )
			return ;

        if (isVoicePlay)
        {
            if (!mVoice.isPlaying)
            {
                JawStop();
                return;
            }
        }

        // The float is cast through the enum's integer type, which truncates: 2.7 gives I (2) and
        // 0.9 gives NONE.
        mVowel = (eVowel)mVowelValue;

        // Cross-fades only on a change; calling VowelPlay every frame would restart the fade again
        // and again.
        if( mVowelOld != mVowel )
        {
            mVowelOld = mVowel;
            VowelPlay( mVowel );
        }

        if (mVoice.clip != null && mVoice.isPlaying)
        {
            // With speed 0 the jaw clip does not advance by itself and follows the audio position
            // instead; voice time 1.25 s samples the jaw clip at 1.25 s.
            mJawVAnim.time = mVoice.time;
            mJawVAnim.speed = 0.0f;
        }
    }

    void LateUpdate()
    {
    }

    /// <summary>
    /// Accepts exactly as many names as there are slots (6); any other count logs an error, returns
    /// false and leaves the current names unchanged. Elements are copied, so later edits to names
    /// do not change this component.
    /// </summary>
    public bool SetVowelAnimNames( string[] names )
    {
        if( mVowelAnimNames.Length != names.Length )
        {
            Debug.LogError( "SetJawAnimName Error " + names.Length + " / " + mVowelAnimNames.Length );
            return false;
        }

        for( int i=0;i<mVowelAnimNames.Length;i++ )
        {
            mVowelAnimNames[i] = names[i];
        }
        return true;
    }

    /// <summary>
    /// Name plus the suffix of the slot's default vowel: for "x", slot 1 becomes "x_vowel_a" and
    /// slot 4 (E) becomes "x_vowel_u".
    /// </summary>
    public void SetDefaultVowelAnimNames( string name )
    {
        for (int i = 0; i < mVowelAnimNames.Length; i++)
        {
            mVowelAnimNames[i] = name + VowelAnimNames[(int)DefaultVowelAnim[i]];
        };
    }

    /// <summary>
    /// Returns the position of src in DefaultVowel: U gives 2, NONE gives 0, E or O give -1.
    /// </summary>
    public static int GetDefaultVowelIdx(eVowel src)
    {
        for (int i = 0; i < DefaultVowel.Length; i++)
        {
            if (DefaultVowel[i] == src)
            {
                return i;
            }
        };
        return -1;
    }

    public AnimationState mEyeMAnim = null;
    public AnimationState mJawMAnim = null;
    public AnimationState mJawVAnim = null;
    public AnimationState mVowelAnim = null;

    /// <summary>
    /// A clip named name + "Face" wins: it goes on the eye layer and the method returns true
    /// without trying EyePlay or JawPlay. Otherwise both fallbacks run, because the
    /// non-short-circuit | calls each one. Since both return false here, the fallback path returns
    /// false.
    /// </summary>
    public bool FacialPlay(string name)
    {
        string FacialName = name + "Face";
        AnimationState eyeAnim = mAnim[FacialName];

        if (eyeAnim)
        {
            mEyeMAnim = eyeAnim;
            mEyeMAnim.layer = EyeMFacialAnimLayer;
            mAnim.Play( mEyeMAnim.name );
            return true;
        }

        bool isEyePlay = EyePlay(name);
        bool isJawPlay = JawPlay(name);

        return (isEyePlay | isJawPlay);
    }

    public bool EyePlay(string name)
    {
        return false;
    }

    /// <summary>
    /// False until FacialPlay has started a face clip.
    /// </summary>
    public bool IsEyePlaying()
    {
        if (mEyeMAnim != null)
        {
            return mAnim.IsPlaying(mEyeMAnim.name);
        }
        return false;
    }

    public bool JawPlay(string name)
    {
        return false;
    }

    public bool JawPlayClip(AudioClip src, bool isAudioPlay = false)
    {
		return false;
	}

    [SerializeField]
    private eVowel mVowel;
    private eVowel mVowelOld;
    [SerializeField]
    private float mVowelValue = 0.0f;

    /// <summary>
    /// True if either jaw clip is playing; the first jaw state is checked first and ends the call
    /// when it is playing.
    /// </summary>
    public bool IsJawPlaying()
    {
        bool result = false;
        if (mJawMAnim != null)
        {
            result = mAnim.IsPlaying(mJawMAnim.name);
            if (result == true)
            {
                return result;
            }
        }

        if (mJawVAnim != null)
        {
            return mAnim.IsPlaying(mJawVAnim.name);
        }
        return result;
    }
	
	/// <summary>
	/// JawStop(false) stops the jaw clips but leaves the clip alone, since it is replaced on the
	/// next line; a null clip returns before Play.
	/// </summary>
	public void VoicePlayClip( AudioClip src )
	{
        JawStop(false);
        mVoice.clip = src;
        if (mVoice.clip == null)
        {
            return;
        }
		mVoice.Play();
	}

    public void VoicePlayStop()
    {
        mVoice.Stop();
        mVoice.clip = null;
    }

    /// <summary>
    /// Clearing the states to null makes Update return early until a jaw clip is set again. The
    /// voice clip is cleared only when isReset is true and a second jaw state existed.
    /// </summary>
    public void JawStop( bool isReset = true )
    {
        if (mJawMAnim)
        {
            mAnim.Stop(mJawMAnim.name);
            mJawMAnim = null;
        }

        if (mJawVAnim)
        {
            if (isReset)
            {
            	mVoice.clip = null;
            }
            mAnim.Stop(mJawVAnim.name);
            mJawVAnim = null;
            isVoicePlay = false;
        };
    }

    /// <summary>
    /// Returns false when the target clip is already the current vowel clip or is not in the
    /// Animation; on a miss the previous vowel clip stays current. Otherwise it cross-fades on
    /// layer 14 at normal speed over InterTime.
    /// </summary>
    public bool VowelPlay( eVowel vowel )
    {
        string target = mVowelAnimNames[(int)vowel];

        if (mVowelAnim)
        {
            if (mVowelAnim.name.Equals(target))
            {
                return false;
            }
        };

        AnimationState jawAnim = mAnim[target];

        if (jawAnim)
        {
            mVowelAnim = jawAnim;
            mVowelAnim.layer = VowelLayer;
            mVowelAnim.speed = 1.0f;
            mAnim.CrossFade( mVowelAnim.name, mInterTime );
            return true;
        }

        return false;
    }

    public static bool SetFacialAnimation( FacialAnim Data , string name)
    {
        Data.mAnim = Data.transform.GetComponent<Animation>();
        
        if (Data.mAnim)
        {
            // Takes characters 2 to 5 of name: "ab1234cd" gives "1234" and the path
            // "chr/ab1234cd/FacialAnimation1234". A name shorter than 6 characters throws
            // ArgumentOutOfRangeException.
            string nameStr = name.Substring(2, 4);
            string FacialName = "chr/" + name + "/FacialAnimation" + nameStr;
            FacialAnimParam faclialP = AppSystem.loadResource<FacialAnimParam>( FacialName, true );
            if (faclialP )
            {
                Animation anim = faclialP.GetComponent<Animation>();
                if (anim)
                {
                    // Adds each clip under its state name, so VowelPlay and FacialPlay can find it
                    // by name; states without a clip are skipped.
                    foreach (AnimationState animState in anim)
                    {
                        if (animState.clip != null)
                        {
                            Data.mAnim.AddClip(animState.clip, animState.name);
                        }
                    }
                    // The arrays are shared by reference with the loaded resource, so
                    // SetAnimActive writes into the resource's Actives array.
                    Data.mVoiceParam.Names = faclialP.mParam.Names;
                    Data.mVoiceParam.Actives = faclialP.mParam.Actives;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Exact, case-sensitive match against each voice name; with no names it returns false.
    /// </summary>
    public bool IsVoice(string name)
    {
        if (this.mVoiceParam.Names != null && this.mVoiceParam.Names.Length > 0)
        {
            for (int i = 0; i < mVoiceParam.Names.Length; i++)
            {
                if (this.mVoiceParam.Names[i].Equals(name))
                {
                    return true;
                }
            }
        };

        return false;
    }
    /// <summary>
    /// Sets every index whose name matches, not only the first; unknown names change nothing.
    /// </summary>
    public void SetAnimActive( string name, bool active)
    {
        if (this.mVoiceParam.Names != null && this.mVoiceParam.Names.Length > 0)
        {
            for (int i = 0; i < mVoiceParam.Names.Length; i++)
            {
                if (this.mVoiceParam.Names[i].Equals(name))
                {
                    this.mVoiceParam.Actives[i] = active;
                }
            }
        };
    }
    /// <summary>
    /// Returns the flag of the first matching name; unknown names and an empty list give false.
    /// </summary>
    public bool IsAnimActive(string name)
    {
        if (this.mVoiceParam.Names != null && this.mVoiceParam.Names.Length > 0)
        {
            for (int i = 0; i < mVoiceParam.Names.Length; i++)
            {
                if (this.mVoiceParam.Names[i].Equals(name))
                {
                    return this.mVoiceParam.Actives[i];
                }
            }
        };
        return false;
    }

    public void DebugPlay()
    {
    }


    #region [KeyDataList]

    /// <summary>
    /// One key: a time together with the vowel that applies from that time.
    /// </summary>
    [System.Serializable]
    public struct KeyData
    {
        public float Time;
        public eVowel Vowel;

        public KeyData(float Time, eVowel Vowel)
        {
            this.Time = Time;
            this.Vowel = Vowel;
        }
    }

    [System.Serializable]
    public struct KeyDataList
    {
        public KeyData[] Keys;

        public KeyDataList(KeyData[] Keys)
        {
            this.Keys = Keys;
        }
    }

    public static void DrawKeyDataList(Rect rect, KeyDataList list, Color color)
    {
    }

    #endregion
}
#endregion


#region [各種リスト]

#region [追加物用_FacialAnim]
/// <summary>
/// Component on the loaded facial resource; SetFacialAnimation copies its mParam arrays into
/// FacialAnim.mVoiceParam.
/// </summary>
public class FacialAnimParam : MonoBehaviour
{
    public FacialAnim.VoiceParam mParam;
}
#endregion

#region [ActionList]
/// <summary>
/// Indexed by the equip slot number in setSkillEquip: slot 0 gets C, slot 3 gets O5, so slots run 0
/// to 3.
/// </summary>
public class ActionList : MonoBehaviour
{
    //入力デバイスのスキルボタンアサインはここで入れ替え
    public ChrDefine.eButton[] SkillButtonList = new ChrDefine.eButton[]
    {
        ChrDefine.eButton.C,
        ChrDefine.eButton.O3,
        ChrDefine.eButton.O4,
        ChrDefine.eButton.O5,
    };

    public ChrDefine.eButton[] ExSkillButtonList = new ChrDefine.eButton[]
    {
        ChrDefine.eButton.B,
    };

    /// <summary>
    /// COMBO_G1 is 3, so subtracting COMBO_G1 gives the combo group index 0 to 9; the three attack
    /// kinds give negative results.
    /// </summary>
    public enum eACTIONTYPE
    {
        BASEATK,    //ベース攻撃
        SPATK,      //スペシャル攻撃
        EXATK,      //EXスペシャル攻撃

        COMBO_G1,
        COMBO_G2,
        COMBO_G3,
        COMBO_G4,
        COMBO_G5,
        COMBO_G6,
        COMBO_G7,
        COMBO_G8,
        COMBO_G9,
        COMBO_G10,
    };
    [System.Serializable]
    public class ActionData
    {
        public string ApplyName;
        public eACTIONTYPE type = eACTIONTYPE.BASEATK;
        public ChrParam.AtkCondition param = null;
    }

    public List<ActionData> mList = new List<ActionData>();

    /// <summary>
    /// First entry whose param.Name equals key, or null when none does.
    /// </summary>
    public ChrParam.AtkCondition getActionParam( string key )
    {
        foreach (ActionData data in mList)
        {
            if (data.param.Name == key)
            {
                return data.param;
            }
        }
        return null;
    }

    public ActionData getActionData(string key)
    {
        foreach (ActionData data in mList)
        {
            if (data.param.Name == key)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Appends the matching entries to the caller's list without clearing it.
    /// </summary>
    public void setAction( eACTIONTYPE type , ref List<ActionData> list )
    {
        foreach (ActionData data in this.mList)
        {
            if (data.type == type)
            {
                list.Add(data);
            }
        }
    }

    public void setActionCombo( ref CmdCombo cmdCombo)
    {
        // The first pass finds the highest group index; non-combo types give negatives (BASEATK -
        // COMBO_G1 = -3), so they never raise it.
        int maxComboGroupIdx = -1;
        foreach( ActionData data in mList )
        {
            if( (data.type - eACTIONTYPE.COMBO_G1 ) > maxComboGroupIdx )
            {
                maxComboGroupIdx = (data.type - eACTIONTYPE.COMBO_G1);
            };
        };

        // Adds one empty group for each index up to that highest one: entries in COMBO_G1 and
        // COMBO_G3 give max 2 and three groups, with group 1 left empty.
        for( int i=0;i<maxComboGroupIdx + 1;i++ )
        {
            cmdCombo.List.mComboList.Add( new ComboList.ComboData() );
        }
        foreach (ActionData data in this.mList)
        {
            if (data.type >= eACTIONTYPE.COMBO_G1)
            {
                cmdCombo.List.mComboList[data.type - eACTIONTYPE.COMBO_G1].mList.Add(data);
            }
        }
    }

    /// <summary>
    /// Every button of every action in this list is set to the slot's button, and each action
    /// records the controller and slot number.
    /// </summary>
    public void setSkillEquip(int No , RuntimeAnimatorController rac)
    {
        foreach (ActionData data in this.mList)
        {
            foreach (ChrParam.AtkCondition.BUTTONCHECK ButtonList in data.param.Buttons)
            {
                for (int i = 0; i < ButtonList.Button.Length; i++)
                {
                    ButtonList.Button[i] = SkillButtonList[No];
                }
            }
            data.param.Rac = rac;
            data.param.equipNo = No;
        }
    }

    /// <summary>
    /// Like setSkillEquip, but buttons come from ExSkillButtonList, which has one entry, so only No
    /// 0 indexes it.
    /// </summary>
    public void setExSkillEquip(int No , RuntimeAnimatorController rac)
    {
        foreach (ActionData data in this.mList)
        {
            foreach (ChrParam.AtkCondition.BUTTONCHECK ButtonList in data.param.Buttons)
            {
                for (int i = 0; i < ButtonList.Button.Length; i++)
                {
                    if (ExSkillButtonList.Length < i)
                    {
                        continue;
                    }
                    ButtonList.Button[i] = ExSkillButtonList[No];
                }
            }
            data.param.Rac = rac;
            //同じ特技だと区別できないので別名にしておく
            data.param.equipNo = 8000 + No;
        }
    }

    /// <summary>
    /// Applies one skill card to all actions in the list. KengekiList is replaced only when the
    /// card lists states. Each cooldown is set only when positive and is multiplied by fFixFps: 2
    /// with fFixFps 60 gives 120. Zero or negative values keep the old cooldown.
    /// </summary>
    public void setSkillMastarDate(int No , ActionSystemParameter.SkillCardData spatkinfo)
    {
        if (spatkinfo == null)
        {
            return;
        }

        foreach (ActionData data in this.mList)
        {
            if (spatkinfo.mInState != null && spatkinfo.mInState.Length > 0)
            {
                data.param.KengekiList.Clear();
                foreach (ChrDefine.eKENGEKI_STATUS state in spatkinfo.mInState)
                {
                    data.param.KengekiList.Add(state);
                }
            }
            if (spatkinfo.mCoolTimeNormal > 0)
            {
                data.param.CoolTime = spatkinfo.mCoolTimeNormal * App.LocalSystem<AppSystem>.Instance.fFixFps;
            }
            if (spatkinfo.mCoolTimeRelease > 0)
            {
                data.param.KengekiCoolTime = spatkinfo.mCoolTimeRelease * App.LocalSystem<AppSystem>.Instance.fFixFps;
            }
        }
    }

    /// 必殺技のパラメータを設定
    public void setExSkillMastarDate(int No, ActionSystemParameter.SkillCardData skillinfo)
    {
        if (skillinfo == null)
        {
            return;
        }

        foreach (ActionData data in this.mList)
        {
            if (skillinfo.mInState != null && skillinfo.mInState.Length > 0)
            {
                data.param.KengekiList.Clear();
                foreach (ChrDefine.eKENGEKI_STATUS state in skillinfo.mInState)
                {
                    data.param.KengekiList.Add(state);
                }
            }
            if (skillinfo.mCoolTimeNormal > 0)
            {
                data.param.CoolTime = skillinfo.mCoolTimeNormal * App.LocalSystem<AppSystem>.Instance.fFixFps;
            }
            if (skillinfo.mCoolTimeRelease > 0)
            {
                data.param.KengekiCoolTime = skillinfo.mCoolTimeRelease * App.LocalSystem<AppSystem>.Instance.fFixFps;
            }
        }
    }

    // mAnmF/mDmgF のフラグの別名
    public class eFLAG
    {
        /// <summary>
        /// Single-bit masks: combine them with | and test one with a &amp; against the flag word.
        /// </summary>
        public const uint NOW_DURING_SKILL = 0x00000010u;
        public const uint NOW_MOVE_Y = 0x00000200u;
        public const uint NOW_LIFEMOT = 0x00002000u;
        public const uint NOW_KAISEN = 0x00008000u;
        public const uint NOW_IGNEXPLOSION = 0x00010000u;
        public const uint IS_BOUND = 0x00400000u;
    }
}
#endregion

#region [AnimList]
/// <summary>
/// Name-keyed list of animation parameters; getAnimParam returns the first entry whose param.Name
/// matches, or null.
/// </summary>
public class AnimList : MonoBehaviour
{
    [System.Serializable]
    public class AnimData
    {
        public string ApplyName;
        public ChrParam.AnimParam param = null;
    }

    public List<AnimData> mList = new List<AnimData>();

    public ChrParam.AnimParam getAnimParam(string key)
    {
        foreach (AnimData data in mList)
        {
            if (data.param.Name == key)
            {
                return data.param;
            }
        }
        return null;
    }
}
#endregion

#region [AnimTemplate]
/// <summary>
/// Two-level data: named groups, each holding named templates that bundle attack, animation and
/// shot parameters; it has no logic.
/// </summary>
public class AnimTemplate : MonoBehaviour
{
    [System.Serializable]
    public class TemplateParam
    {
        public string Name;
        public List<ChrParam.AtkParam> AtkParamList;
        public ChrParam.AnimParam AnimParam;
        public List<ChrParam.ShotParam> ShotParamList;
    };

    [System.Serializable]
    public class TemplateParamList
    {
        public string Name;
        public List<TemplateParam> SubordinateList;
    }

    public List<TemplateParamList> SuperordinateList;
}
#endregion

#region [AtkList]
/// <summary>
/// Attack parameters found by name (first match) or by list index.
/// </summary>
public class AtkList : MonoBehaviour
{
    [System.Serializable]
    public class AtkData
    {
        public string ApplyName;
        public ChrParam.AtkParam param = null;
    }
    public List<AtkData> mList = new List<AtkData>();

    public ChrParam.AtkParam getAtkParam(string key)
    {
        for (int i = 0; i < mList.Count; i++)
        {
            AtkData data = mList[i];
            if (data.param.Name.Equals(key))
            {
                return data.param;
            }
        };
        return null;
    }

    public ChrParam.AtkParam getAtkParamIdx(int idx)
    {
        // Any index outside 0 to Count-1 returns null instead of throwing.
        if (idx >= mList.Count)
        {
            return null;
        }
        if (idx < 0)
        {
            return null;
        }

        AtkData data = mList[idx];
        return data.param;
    }

    //反映用関数
    public void checkApplyTemplate()
    {
    }
}

#endregion

#region [AtkTemplate]
public class AtkTemplate : MonoBehaviour
{
    /// <summary>
    /// Enum values index the SuperOrdinate list: CMN is 0 and NUM (10) is the count.
    /// </summary>
    public enum SUPERORDINATE
    {
        //MODELNAMEの[3～4]桁が入る
        CMN=0,
        PL0001,
        PL0002,
        PL0003,
        PL0004,
        PL0005,
        PL0006,
        PL0007,
        PL1001,
        PL1002,
        NUM,
    }
    [System.Serializable]
    public class AtkSubOrdinate
    {
        public string Name;
        public bool Apply = false;
        public ChrParam.AtkParam Param = null;
    }
    [System.Serializable]
    public class AtkSuperOrdinate
    {
        public string Name;
        public List< AtkSubOrdinate > SubOrdinate;
    }

    [System.Serializable]
    public class ApplyChr
    {
        public string ChrName;

        [System.Serializable]
        public class ApplyAtk
        {
            public string AtkName;

            [System.Serializable]
            public class ApplyParam
            {
                public string ParamName;
                public bool ApplyOk = false;

                public SUPERORDINATE super = SUPERORDINATE.CMN;
                public int sub;
                public ChrParam.AtkParam ReflectParam = null;
                public bool OnlyParamList = false;
            };
            public List<ApplyParam> ApplyParamList;
        };
        public List<ApplyAtk> ApplyAtkList;
    };

    public List<AtkSuperOrdinate> SuperOrdinate;

    private List<ApplyChr> ApplyChrList; 
    public List<ApplyChr> ApplyChrLIST { get { return ApplyChrList; } }

    /// <summary>
    /// Indexes SuperOrdinate by the enum value and then SubOrdinate by sub; null elements give
    /// null, while an index past either list's end throws.
    /// </summary>
    public ChrParam.AtkParam serachParam( SUPERORDINATE super , int sub )
    {
        if (SuperOrdinate[(int)super] != null)
        {
            if (SuperOrdinate[(int)super].SubOrdinate[sub] != null)
            {
                return SuperOrdinate[(int)super].SubOrdinate[sub].Param;
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as serachParam, but returns the entry's Name, or an empty string for a null
    /// element.
    /// </summary>
    public string serachName(SUPERORDINATE super, int sub)
    {
        if (SuperOrdinate[(int)super] != null)
        {
            if (SuperOrdinate[(int)super].SubOrdinate[sub] != null)
            {
                return SuperOrdinate[(int)super].SubOrdinate[sub].Name;
            }
        }
        return string.Empty;
    }

    public void applyTempate()
    {
    }

    public void Inport()
    {
    }

}
#endregion

#region [AudioList]
public class AudioList : MonoBehaviour
{
    /// <summary>
    /// getAudioParam does a linear, exact match on Name and returns null when nothing matches.
    /// </summary>
    public List<ChrParam.AudioParam> mList;

    //サウンドパラメータ取得
    public ChrParam.AudioParam getAudioParam(string key)
    {
        for (int i = 0; i < mList.Count; i++)
        {
            if (mList[i].Name == key)
            {
                return mList[i];
            }
        }
        return null;
    }
}
#endregion

#region [BaseAtkList]
/// <summary>
/// Holds a list of ActionList.ActionData; Start and Update do nothing.
/// </summary>
public class BaseAtkList : MonoBehaviour
{
    public List<ActionList.ActionData> mList = new List<ActionList.ActionData>();
    void Start()
    {
    }

    void Update()
    {
    }
}
#endregion

#endregion
