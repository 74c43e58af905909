/*
 * Collects shared static helpers and small nested types. CryptValue and its subclasses hold a
 * value only as seed-transformed bytes and compare them against a snapshot, so CheckIllegal can
 * spot and undo byte changes that did not go through the Param setter; CheckIllegal must run after
 * each legitimate change to take the new bytes as its baseline. Most of the rest is stateless:
 * angle wrapping, rounding, 2D segment intersection, waves, splines and easing, GUI drawing that
 * saves and restores GUI state, and text, level and resource helpers that call LocalizeManager,
 * JobManager and DownloadAssetBundle. Curve and SimpleRingBuffer hold state: Curve pads its point
 * list at both ends for four-point spline segments, and the ring buffer keeps a running write
 * counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using App;
using Debug = App.Debug;
using Zenlavan;
using Zenlavan.WebAPI;


/// ================================================================ ///
/// Utility
/// ================================================================ ///
public class Utility
{
    /// ========================================================================== ///
    /// define
    /// ========================================================================== ///

    public readonly static int InspectorRepaint = 30;
    public readonly static int ArrowSize = 16;

    /// <summary>
    /// Alphabet for GetRandomString: 10 digits, 26 lowercase and 26 uppercase letters, 62
    /// characters in all.
    /// </summary>
    static readonly string passwordChars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

    public const int DIGITS_CHARA_POS = 3;		// 四捨五入する際の小数点以下の桁数

    /// <summary>
    /// Axis-aligned box centred on the origin with size 10000 on each axis, so its extents reach
    /// 5000 in every direction.
    /// </summary>
    public static readonly Bounds BigBounds = new Bounds( Vector3.zero, Vector3.one * 10000.0f );

    /// <summary>
    /// Used as the tolerance in toInt, LineIntersect2D, GetRotationPoint and Curve.getSplineT.
    /// </summary>
    public const float Epsilon = 0.0001f;       ///< 誤差の値
    public const int EpsilonNum = 3;            ///< 小数点以下の誤差を修正する桁 

    /// ========================================================================== ///
    /// CryptValue
    /// ========================================================================== ///
#region
    /// *********************************************** ///
    /// ISecureValue
    /// *********************************************** ///
#region
    public interface ISecureValue
    {
        /// <summary>
        /// Returns true when the implementer finds its stored data altered; CryptValue also
        /// restores its value before returning true.
        /// </summary>
        bool CheckIllegal();
    }

    /**
    @brief CryptValue一覧に対するCheckIllegal
    @param [in]     list        <Utility.ISecureValue>のList
    */
    public static bool CheckCryptValueIllegal( List<Utility.ISecureValue> list )
    {
        // A null list counts as untouched. The loop below does not stop at the first hit, so every
        // value gets its own CheckIllegal call, which restores or re-baselines each one.
        if( list == null ) return false;
        var val = 0;

        for( var i = 0; i < list.Count; i++ )
        {
            var data = list[ i ];
            if( data.CheckIllegal() ) val++;
        }

        return val > 0;
    }
#endregion

    /// <summary>
    /// Stores a T only as bytes from ObjectToBytes, passed through PackUtility.CryptXOR with a
    /// per-instance seed. Subclasses supply the byte conversion for their type. Only the seed and
    /// the encoded bytes are serialized fields; the change flag, the snapshot and the scratch
    /// buffer are runtime state.
    /// </summary>
    [Serializable]
    public class CryptValue<T> : ICloneable, ISecureValue
        where T : IEquatable<T>, IConvertible
    {
        [SerializeField] uint m_Seed;
        [SerializeField] byte[] m_Param;

        /// <summary>
        /// Set whenever m_Param is replaced through the constructor, Param or Copy; while set, the
        /// next CheckIllegal takes the current bytes as its baseline instead of comparing them.
        /// </summary>
        private bool m_IsChangeFlag;
        /// <summary>
        /// Snapshot of the encoded bytes; CheckIllegal compares m_Param against it and restores
        /// m_Param from it.
        /// </summary>
        private byte[] m_ParamOld;
        /// <summary>
        /// Scratch buffer for decoding, so reading Param never transforms m_Param itself.
        /// </summary>
        private byte[] m_ParamCopy;

        /// コンストラクタ
        protected CryptValue( T param, uint seed = 0 )
        {
            // A seed of 0 means none was given, so a random one is drawn.
            if ( seed == 0 )
            {
                seed = GetKey();
            }

            m_Seed = seed;
            m_Param = Xor(param);
            // Sized to the encoded value, so the first decode does not need a new buffer.
            m_ParamCopy = m_Param.Clone() as byte[];

            // The flag makes the first CheckIllegal take this value as its baseline.
            m_IsChangeFlag = true;
            m_ParamOld = m_Param.Clone() as byte[];
        }

        protected CryptValue()
            : this(default(T), 0)
        {
        }

        /// 仮暗号化
        static uint GetKey()
        {
            // Creates a new System.Random on each call; the result lies between 0 and int.MaxValue
            // - 1 and is cast to uint.
            var r = new System.Random ();
            return (uint)r.Next (0, int.MaxValue);
        }

        T Xor( byte[] n )
        {
            // The scratch buffer follows the encoded length, so every byte is decoded.
            if ( m_ParamCopy.Length != n.Length )
            {
                m_ParamCopy = new byte[ n.Length ];
            }
            // Decoding works on the copy, so m_Param stays encoded.
            Array.Copy(n, m_ParamCopy, m_ParamCopy.Length);
            // Uses the same CryptXOR call and seed as Xor(T) uses to encode, so the round trip
            // depends on that call undoing itself.
            PackUtility.CryptXOR(m_ParamCopy, 0, m_ParamCopy.Length, m_Seed);
            return BytesToObject(m_ParamCopy);
        }

        byte[] Xor( T n )
        {
            var encd = ObjectToBytes(n);
            // A null result from ObjectToBytes is returned untouched.
            if (encd != null)
            {
                PackUtility.CryptXOR(encd, 0, encd.Length, m_Seed);
            }

            return encd;
        }

        public T Param
        {
            get
            {
                // Every read decodes afresh from m_Param; nothing decoded is cached.
                return Xor( m_Param );
            }
            set
            {
                // The previous bytes are kept, and the flag makes the next CheckIllegal take the
                // new bytes as its baseline instead of reporting them.
                m_ParamOld = m_Param.Clone() as byte[];
                m_Param = Xor(value);
                m_IsChangeFlag = true;
            }
        }

        public void Copy( CryptValue<T> org )
        {
            // Copies into the existing arrays using this instance's lengths, so org's arrays must
            // be at least that long; neither array is resized, e.g. two CryptInt values always
            // match at 4 bytes.
            Array.Copy( org.m_ParamOld, m_ParamOld, m_ParamOld.Length );
            Array.Copy( org.m_Param, m_Param, m_Param.Length );

            // The seed has to come along with the bytes, because those bytes were encoded with
            // org's seed.
            m_Seed = org.m_Seed;

            m_IsChangeFlag = true;
        }

        public uint Seed
        {
            get { return m_Seed; }
        }

        /// illegalチェック
        public virtual bool CheckIllegal()
        {
            // Without both arrays there is nothing to compare, so no change is reported.
            if( m_Param == null || m_ParamOld == null ) return false;

            // A comparison runs only when no legitimate change is pending; any differing byte
            // means m_Param changed without going through Param, Copy or the constructor.
            if( m_IsChangeFlag == false )
            {
                for ( var i = 0; i < m_Param.Length && i < m_ParamOld.Length; i++ )
                {
                    if ( m_Param[ i ] != m_ParamOld[ i ] )
                    {
                        AppDbg.Debug.Log( "<color=#9600FF>++++++++++++++++++++++ CheckIllegal 1 : mParam({0}), ParamOld({1})</color>", m_Param, m_ParamOld );
                        m_IsChangeFlag = false;
                        // The snapshot is written back over m_Param, so Param again returns the
                        // value from the last baseline, e.g. a CryptInt baselined at 10 whose
                        // bytes were edited reads 10 after this call.
                        Array.Copy( m_ParamOld, m_Param, m_Param.Length );
                        return true;
                    }
                }
            }

            // After a legitimate change the current bytes become the baseline and the flag clears,
            // so the next call compares again.
            if( m_IsChangeFlag == true )
            {
                m_ParamOld = m_Param.Clone() as byte[];
                m_IsChangeFlag = false;
            }

            return false;
        }

        /// clone
        public object Clone()
        {
            // MemberwiseClone is shallow, so the clone gets its own copies of m_Param, m_ParamOld
            // and m_ParamCopy.
            var clone = (CryptValue<T>)MemberwiseClone();
            clone.m_Param = m_Param != null ? m_Param.Clone() as byte[] : null;
            clone.m_ParamOld = m_ParamOld != null ? m_ParamOld.Clone() as byte[] : null;
            clone.m_ParamCopy = m_ParamCopy != null ? m_ParamCopy.Clone() as byte[] : null;
            return clone;
        }

        /// <summary>
        /// Base conversions return null and default(T); each subclass overrides both for its own
        /// type.
        /// </summary>
        protected virtual byte[] ObjectToBytes(T obj)
        {
            return null;
        }

        protected virtual T BytesToObject(byte[] bytes)
        {
            return default(T);
        }
    }

    /// <summary>
    /// BitConverter gives 4 bytes in the platform's byte order; CryptFloat and CryptUInt also use 4
    /// bytes, CryptDouble 8 and CryptBool 1.
    /// </summary>
    [Serializable]
    public class CryptInt : CryptValue<int>
    {
        /// constructor
        public CryptInt(int param = 0)
            : base(param)
        {
        }

        protected override byte[] ObjectToBytes(int obj)
        {
            return System.BitConverter.GetBytes(obj);
        }

        protected override int BytesToObject(byte[] bytes)
        {
            return System.BitConverter.ToInt32(bytes, 0);
        }
    }

    [Serializable]
    public class CryptFloat : CryptValue<float>
    {
        /// constructor
        public CryptFloat(float param = 0)
            : base(param)
        {
        }
        protected override byte[] ObjectToBytes(float obj)
        {
            return System.BitConverter.GetBytes(obj);
        }

        protected override float BytesToObject(byte[] bytes)
        {
            return System.BitConverter.ToSingle(bytes, 0);
        }

    }

    [Serializable]
    public class CryptDouble : CryptValue<double>
    {
        /// constructor
        public CryptDouble(double param = 0)
            : base(param)
        {
        }
        protected override byte[] ObjectToBytes(double obj)
        {
            return System.BitConverter.GetBytes(obj);
        }

        protected override double BytesToObject(byte[] bytes)
        {
            return System.BitConverter.ToDouble(bytes, 0);
        }
    }

    [Serializable]
    public class CryptUInt : CryptValue<uint>
    {
        /// constructor
        public CryptUInt(uint param = 0)
            : base(param)
        {
        }
        protected override byte[] ObjectToBytes(uint obj)
        {
            return System.BitConverter.GetBytes(obj);
        }

        protected override uint BytesToObject(byte[] bytes)
        {
            return System.BitConverter.ToUInt32(bytes, 0);
        }
    }

    [Serializable]
    public class CryptBool : CryptValue<bool>
    {
        /// constructor
        public CryptBool(bool param = false)
            : base(param)
        {
        }
        protected override byte[] ObjectToBytes(bool obj)
        {
            return System.BitConverter.GetBytes(obj);
        }

        protected override bool BytesToObject(byte[] bytes)
        {
            return System.BitConverter.ToBoolean(bytes, 0);
        }
    }
    [Serializable]
    public class CryptString : CryptValue<string>
    {
        /// constructor
        public CryptString(string param = "")
            : base (param)
        {
            
        }
        /// <summary>
        /// UTF-8 length depends on the text, e.g. "ab" gives 2 bytes and "é" also 2, which is why
        /// Xor(byte[]) resizes its scratch buffer to match the stored bytes.
        /// </summary>
        protected override byte[] ObjectToBytes(string obj)
        {
            return System.Text.Encoding.UTF8.GetBytes(obj);
        }

        protected override string BytesToObject(byte[] bytes)
        {
            return System.Text.Encoding.UTF8.GetString(bytes);
        }
    }
#endregion

    /// *********************************************** ///
    /// other
    /// *********************************************** ///
#region
    /**
    @brief Flagの判定
    @param [in]     value       対象のデータ
    @param [in]     flags       判定する値
    */
    public static bool tstFLAG(uint value, uint flags) { return tstFLAG2(value, flags) != 0 ? true : false; }

    /**
    @brief Flagの判定、一致したビットを返す
    @param [in]     value       対象のデータ
    @param [in]     flags       判定する値
    */
    public static uint tstFLAG2(uint value, uint flags) { return value & flags; }

    /**
    @brief Flag設定
    @param [in]     value       対象のデータ
    @param [in]     flags       設定する値
    */
    public static void setFLAG(ref uint value, uint flags) { value = flags; }

    /**
    @brief Flag設定
    @param [in]     flags       設定する値
    */
    public static uint setFLAG(uint flags) { return flags; }

    /**
    @brief Flagとの論理積
    @param [in]     value       対象のデータ
    @param [in]     flags       対象に掛ける値
    */
    public static void andFLAG(ref uint value, uint flags) { value = value & flags; }

    /**
    @brief Flagとの論理積
    @param [in]     value       対象のデータ
    @param [in]     flags       対象に掛ける値
    */
    public static uint andFLAG(uint value, uint flags) { return value & flags; }

    /**
    @brief Flagに加える、上書きはしない
    @param [in]     value       対象のデータ
    @param [in]     flags       対象に加える値
    */
    public static void orFLAG(ref uint value, uint flags) { value = value | flags; }

    /**
    @brief Flagに加える、上書きはしない
    @param [in]     value       対象のデータ 
    @param [in]     flags       対象に加える値
    */
    public static uint orFLAG(uint value, uint flags) { return value | flags; }

    /**
    @brief Flagから消す、上書きはしない
    @param [in]     value       対象のデータ
    @param [in]     flags       対象から消す値
    */
    public static void clrFLAG(ref uint value, uint flags) { value = value & ~flags; }

    /**
    @brief Flagから消す、上書きはしない
    @param [in]     value       対象のデータ
    @param [in]     flags       対象から消す値
    */
    public static uint clrFLAG(uint value, uint flags) { return value & ~flags; }

    /**
    @brief Flagの反転、上書きはしない
    @param [in]     value       対象のデータ
    @param [in]     flags       対象を反転させる値
    */
    public static void xorFLAG(ref uint value, uint flags) { value = value ^ flags; }

    /**
    @brief Flagの反転、上書きはしない
    @param [in]     value       対象のデータ
    @param [in]     flags       対象を反転させる値
    */
    public static uint xorFLAG(uint value, uint flags) { return value ^ flags; }

    /**
    @brief レイヤー名からレイヤーマスクを返す
    @param [in]     name        レイヤー名
    */
    public static int NameToLayerMask(string name)
    {
        // LayerMask.NameToLayer gives -1 for an unknown name, and C# masks an int shift count to 5
        // bits, so the result is then 1 << 31, int.MinValue.
        return 1 << LayerMask.NameToLayer(name);
    }

    /**
    @brief angleの値を-180～180に収める
    @param [in]     angle        角度
    */
    public static float changeAngle(float angle)
    {
        // % keeps the sign of the dividend, so the two loops cover both sides: 370 gives 10, 190
        // gives -170, -190 gives 170, and -540 gives -180, which stays as is.
        for( angle %= 360f; angle > 180f; )  angle -= 360f;
        for( ; angle < -180f; ) angle += 360f;
        return angle;
    }

    /**
    @brief  目標地と現在地の角度の差分
    @param [in]     target        目標地
    @param [in]     now           現在地
    */
    public static float GetDiffAngle(float target, float now, bool bChange = true)
    {
        // With bChange false, both angles are expected to lie within -180 to 180 already, or the
        // single correction below may not be enough.
        if (bChange == true)
        {
            now = changeAngle(now);
            target = changeAngle(target);
        }

        var ret = target - now;

        // Picks the shorter way round, e.g. target 170 and now -170 give 340, corrected to -20.
        if (ret > 180f) ret -= 360f;
        else if (ret < -180f) ret += 360f;

        return ret;
    }

    /**
    @brief  degree値から方向ベクトルを得る
    @param [in]     deg        degree値
    */
    public static Vector2 GetDirectionVector(float deg)
    {
        var r = deg * Mathf.Deg2Rad;
        // Sin goes to x and cos to y, so 0 degrees points along +y and 90 degrees along +x,
        // turning clockwise from up.
        return new Vector2(Mathf.Sin(r), Mathf.Cos(r));
    }

    /**
    @brief 指定した小数点以下の端数を四捨五入する
    @param [in]     dValue			四捨五入の元の値
    @param [in]	    iDigits			小数点以下の桁
    */
    public static float ToRound( float dValue, int iDigits = 3 )
    {
        // Example: 1.23456 with 3 digits gives 1234.56, rounded to 1235 and divided back to 1.235.
        // Mathf.Round sends an exact .5 to the even neighbour.
        float dCoef = Mathf.Pow( 10.0f, iDigits );

        return Mathf.Round( dValue * dCoef ) / dCoef;
    }

    /**
    @brief 値を-PI~PIの範囲にする
    @param      rot     値
    @ret        rot     範囲化された値
    */
    public static float wrapPI( float rot )
    {
        float M_PI_X2 = Mathf.PI * 2.0f;
        // Shifting by PI before the floor-modulo and back after keeps the result within -PI up to
        // just below PI, e.g. 4 becomes 7.1416, minus one 2PI gives 0.8584, minus PI gives -2.283.
        rot += Mathf.PI;
        rot -= Mathf.Floor( rot * (1.0f / M_PI_X2) ) * M_PI_X2;
        rot -= Mathf.PI;
        return rot;
    }

    /**
    @brief 実数値の値(min, max)内に丸める
    @param [in]     value      値
    @param [in]     min        最小値
    @param [in]     max        最大値
    */
    public static float Repeat(float value, float min, float max)
    {
        // The range is inclusive at both ends: values equal to min or max come back unchanged.
        // Example with min 0, max 10: -3 gives 7 and 25 gives 5. max must be greater than min
        // whenever value lies outside, because the loops only end by stepping by the range.
        if (value < min)
        {
            var range = max - min;

            value -= min;
            while (value < 0f)
            {
                value += range;
            }
            
            value += min;
        }
        else if (value > max)
        {
            var range = max - min;

            value -= min;
            // Subtracts the range until the offset from min is no more than the range, so a value
            // landing exactly on max stays max rather than wrapping to min.
            for (; value > range; value -= range) ;

            value += min;
        }
        return value;
    }

    /**
    @brief 値を最小最大での往復させる
    */
    public static float PingPong(float t, float min, float max)
    {
        // Mathf.PingPong bounces t between 0 and range, then the result is shifted up by min; e.g.
        // min 2, max 5, t 4 gives PingPong(4, 3) = 2, returned as 4.
        var range = max - min;
        t = Mathf.PingPong(t, range);

        return t + min;
    }
    
    /**
    @brief 比率値 (%表記)を、 (0.0 ~ 1.0) の係数に変換する
	@param		per	パーセント表記での値
	@ret		変換された係数
    */
    public static float PercentToCoef(float per)
    {
        return (per / 100.0f);
    }
    
    /**
    @brief ランダムな文字列を作成する
    @param [in]     length       文字列の長さ
    */
    public static string GetRandomString(int length)
    {
        var rBuilder = new StringBuilder(length);
        
        for (int i = 0; i < length; i++) 
        {
            // The int overload of Random.Range excludes its upper bound, so the index stays within
            // 0 to 61; it draws from UnityEngine.Random's shared state.
            int val = UnityEngine.Random.Range(0, passwordChars.Length);
            char pwChar = passwordChars[val];
            rBuilder.Append(pwChar);
        }
        
        return rBuilder.ToString();
    }
    
    /**
    @brief 切り捨て兼キャスト
    @param [in]     f0          対象の数値
    */
    public static int toInt(float f0)
    {
        // Epsilon is added before truncating toward zero, so 2.99995 gives 3 rather than 2;
        // negatives still truncate toward zero, e.g. -1.5 gives -1.
        return (int)(f0 + Epsilon);
    }


    /// ************************************************* ///
    /// wave

    /// wave
    /// @ref http://glslsandbox.com/e#20748.2

    /*! @def smooth curve in vector */
    public static Vector4 SmoothCurve(Vector4 x)
    {
        // Applies 3x² - 2x³ to each component: 0 maps to 0, 0.5 to 0.5 and 1 to 1, with zero slope
        // at both ends.
        x.x = x.x * x.x * (3.0f - 2.0f * x.x);
        x.y = x.y * x.y * (3.0f - 2.0f * x.y);
        x.z = x.z * x.z * (3.0f - 2.0f * x.z);
        x.w = x.w * x.w * (3.0f - 2.0f * x.w);

        return x;
    }

    /*! @def triangle wave in vector */
    public static Vector4 TriangleWave(Vector4 x)
    {
        // Period 1 with a peak at every half: x 0 gives 0, x 0.25 gives 0.5 and x 0.5 gives 1. The
        // result stays within 0 to 1 for x from -0.5 upward.
        x.x = Mathf.Abs(  (x.x +0.5f) % 1.0f * 2.0f - 1.0f ) ;
        x.y = Mathf.Abs(  (x.y + 0.5f) % 1.0f * 2.0f - 1.0f );
        x.z = Mathf.Abs(  (x.z + 0.5f) % 1.0f * 2.0f - 1.0f );
        x.w = Mathf.Abs(  (x.w + 0.5f) % 1.0f * 2.0f - 1.0f );

        return x;
    }

    /*! @def smooth triangle wave in vector */
    public static Vector4 SmoothTriangleWave(Vector4 x)
    {
        // Smoothing the triangle wave rounds off its corners while keeping its 0 and 1 points.
        return SmoothCurve( TriangleWave(x) );
    }

    /// ================================================ ///
    /// enum
    /// ================================================ ///
    /*! @def enum Parse */
    public static bool TryParse<T>( string value, out T result )
    {
        // Case is ignored by default.
        return TryParse<T>(value, true, out result);
    }

    /*! @def enum Parse */
    public static bool TryParse<T>(string value, bool ignoreCase, out T result)
    {
        try
        {
            // Enum.Parse also accepts numeric strings, which succeed even for values no member
            // defines; any exception, such as a null value, an unknown name or a T that is not an
            // enum, gives false and default(T).
            result = (T)Enum.Parse(typeof(T), value, ignoreCase);
            return true;
        }
        catch
        {
            result = default(T);
            return false;
        }
    }

    /**
    @brief 力から指定ミリ秒後の座標を求める。
    @param [in]     posSt     Force発生座標
    @param [in]     force     Force
    @param [in]     t         経過時間
    @param [in]     gravity   重力
    @param [in]     mass      mass
    */
    public static Vector3 CalcPositionFromForce( Vector3 posSt, Vector3 force, float t, Vector3 gravity, float mass = 1.0f )
    {
        // Treats force as acting over one fixed step to get a starting velocity, e.g. force (0,
        // 100, 0), mass 2 and fixedDeltaTime 0.02 give (0, 1, 0).
        var m = force / mass * Time.fixedDeltaTime;
        // Constant-acceleration position p + v·t + ½·g·t²; continuing the example with t 1 and
        // gravity (0, -9.81, 0), y moves by 1 - 4.905 = -3.905.
        var add = (m * t) + gravity * 0.5f * Mathf.Pow(t, 2.0f);
        return posSt + add;
    }
    public static Vector3 CalcPositionFromForce( Vector3 posSt, Vector3 force, float t, float mass = 1.0f )
    {
        // Uses the current Physics.gravity.
        return CalcPositionFromForce( posSt, force, t, Physics.gravity, mass );
    }
    
    /**
    @brief Y軸基準で角度を求める
    @param [in]     from     
    @param [in]     to     
    */
    public static float CalcYAxisTargetAng( Vector3 from, Vector3 to )
    {
        /// Y軸を無視
		var fromRot = from;		fromRot.y = 0;	/// Y軸を無視
		var toRot = to;		toRot.y = 0;	/// Y軸を無視
		// Vector3.Angle returns the unsigned angle in degrees, 0 to 180, between the flattened
		// vectors.
		var rad = Vector3.Angle (fromRot, toRot);

		// The y part of the cross product in the XZ plane gives the sign: from (0,0,1) to (1,0,0)
		// gives +1 and so +90 degrees, while to (-1,0,0) gives -90.
		var cross = to.x * from.z - from.x * to.z;
		if (cross < 0){
			rad *= -1;
		}

        return rad;
    }
#endregion
    /// *********************************************** ///
    /// Point Intersect, calc
    /// *********************************************** ///
#region
    /*!
    @brief 2次元ベクトルにおける外積のZ成分を求める関数
    */
    public static float Vec2Cross(Vector2 v1, Vector2 v2)
    {
        // Positive when v2 turns counter-clockwise from v1, zero when they are parallel.
        return (v1.x * v2.y) - (v1.y * v2.x);
    }

    /*!
    @brief 2次元の線分同士の交差判定
    */
    public static bool LineIntersect2D(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2, ref Vector2 hitPos)
    {
        // Solves start1 + s2·u = start2 + s3·t; u is the position along the first segment and t
        // along the second, both 0 to 1 inside the segments.
        var s1 = start2 - start1;
        var s2 = end1 - start1;
        var s3 = end2 - start2;
        // Below Epsilon the lines count as parallel, so collinear overlapping segments also return
        // false.
        var denominator = Vec2Cross(s2, s3);
        
        // 平行時は交差としない
        // 0付近は交差としない、計算精度でどうとでもなる値
        if( Mathf.Abs( denominator ) < Epsilon )
        {
            return false;
        }
        
        var numerator1 = Vec2Cross(s1, s2);
        var numerator2 = Vec2Cross(s1, s3);
        var u = numerator2 / denominator;
        var t = numerator1 / denominator;
        
        // Epsilon widens the accepted range slightly, so hits right at the endpoints still count.
        if( u + Epsilon < 0.0f || u - Epsilon > 1.0f ||
            t + Epsilon < 0.0f || t - Epsilon > 1.0f )
        {
            return false;
        }
        
        // hitPos is only written on success. Example: (0,0)-(2,0) against (1,-1)-(1,1) gives
        // denominator 4 and both numerators 2, so u = t = 0.5 and the hit is (1,0).
        hitPos = start1 + (s2 * u);			/// 交点
        
        return true;
    }
#endregion
    /// *********************************************** ///
    /// UnityEngine Utility
    /// *********************************************** ///
#region
    /**
    @brief  GameObjectのRootのみを取得
    */
    public static GameObject[] FindRootObject()
    {
        // FindObjectsOfType skips inactive objects, so inactive roots are not returned.
        var allObjs = GameObject.FindObjectsOfType<GameObject>();
    
        var rootObj = Array.FindAll( allObjs, item=> item.transform.parent == null );
    
        return rootObj;
    }

    /**********************************************************/
    /** 	props
    */
    /**********************************************************/

    /*!
    @def GameObjectから指定した名前のTransformを取得
    */
    public static Transform FindTransform( GameObject gobj, string name )
    {
        // The true argument includes inactive children, and gobj's own transform is in the list;
        // the first match in the returned order wins, or null when none matches.
        var transList = gobj.GetComponentsInChildren<Transform>( true );
        return Array.Find( transList, (obj) => obj.name == name );
    }


    /*!
    @def string より FLAG を取得
    */
    public static uint GetFlagFromStr(string str, Type enumType)
    {
        // Segments are split on '|' without trimming, so "A | B" looks up " B" and logs an error;
        // empty segments log too.
        if (string.IsNullOrEmpty(str) == true) return 0;

        uint ret = 0;
        var strs = str.Split('|');

        var type = enumType;
        // Creating an enum instance gives its zero value; GetValue ignores it because enum members
        // are static fields.
        var enumValue = Activator.CreateInstance(type);

        for (var arrIdx = 0; arrIdx < strs.Length; arrIdx++)
        {
            var s = strs[arrIdx];
            var enumField = type.GetField(s);
            if (enumField == null)
            {
                Debug.LogError("GetFlagFromStr error : str = " + str);
                continue;
            }
            // Unboxing to uint needs an enum whose underlying type is uint; an int-backed enum
            // throws InvalidCastException here.
            var flag = (uint)enumField.GetValue(enumValue);
            orFLAG(ref ret, flag);
        }

        return ret;
    }

    /**
    @brief Shaderのattch
    */
    public static void AttachShader( Material[] materials )
    {
        // Null materials are skipped, so a partly empty renderer array is fine.
        if (materials == null) return;

        for (var i = 0; i < materials.Length; i++)
        {
            var m = materials[ i ];
            if (m == null) continue;
            AttachShader( m );
        }
    }

    /*!
    @def モデルの Shader をアタッチする
    @param[in] material モデルのマテリアル
    */
    public static void AttachShader(Material material)
    {
        if (material == null) return;

        var m = material;
        // The render queue is saved before the shader is assigned and written back after, so the
        // material's queue survives the assignment.
        var rq = m.renderQueue;

        var shaderName = m.shader.name;
        // Looks the shader up again by its own name; if Shader.Find returns null the material
        // keeps its current shader and only a warning is logged.
        var newShader = Shader.Find(shaderName);

        if (newShader != null)
        {
            // マテリアルにアタッチしているシェーダーを再設定
            m.shader = newShader;
            // renderQueueを再設定
            m.renderQueue = rq;
        }
        else
        {
            Debug.LogWarning(string.Format("unable to refresh shader: {0} in material {1}", shaderName, m.name ) );
        }
    }

    /*!
    @def Texture2D から Spriteを作成する
    */
    public static Sprite CreateSpriteFromTex2D(Texture2D tex)
    {
        // Covers the whole texture with a bottom-left pivot.
        var new_sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);

        return new_sprite;
    }
	
    /*!
    @def Matrixから角度へ
    */
	public static Quaternion GetRotation( Matrix4x4 m ){
        // ignores scale
        return Quaternion.LookRotation((Vector3)m.GetColumn(2), (Vector3)m.GetColumn(1));

    }

    /*!
    @def 行列の間を補間した座標列を取得
    @param mats	補間する行列
    */
    public static Vector3[] GetRotationPoint(Matrix4x4[] mats, Vector3 pos, float delta)
    {
        // delta is clamped to Epsilon..1, so a zero or negative step cannot stall the loop below.
        if (delta <= Epsilon)
        {
            delta = Epsilon;
        }
        else if (delta > 1.0f)
        {
            delta = 1.0f;
        }

        var spos = new List<Vector3>();
        var m = Matrix4x4.identity;
        // mats needs at least one matrix; the first point is pos placed by mats[0] alone.
        var a0 = mats[0];
        var q0 = GetRotation( a0 );
        
        m.SetTRS((Vector3)a0.GetColumn(3), q0, Vector3.one);
        spos.Add(m.MultiplyPoint(pos));
        
        var d = delta;
        for (var j = 1; j < mats.Length; j++)
        {
            var a1 = mats[j];
            var q1 = GetRotation( a1 ); 
            // The 1.0001 bound lets a step that lands on 1 despite float error still emit the
            // segment's end point.
            for (; d <= 1.0001f; d += delta)
            {
                var q = Quaternion.Lerp(q0, q1, d);
                var t3 = Vector3.Lerp((Vector3)a0.GetColumn(3), (Vector3)a1.GetColumn(3), d);
                m.SetTRS(t3, q, Vector3.one);
                spos.Add(m.MultiplyPoint(pos));
            }
            q0 = q1;
            a0 = a1;
            // The leftover step carries into the next segment, so spacing stays even: with delta
            // 0.4 the first segment emits 0.4 and 0.8, d becomes 1.2 then 0.2, and the next emits
            // 0.2, 0.6 and 1.0.
            d--;
        }

        return spos.ToArray();
    }

    /**
    @brief Texture2D の作成
    @param[in] color : 作成色
    */
    public static Texture2D CreateTex(Color color)
    {
        // 2x2 RGBA32 without mipmaps; all four pixels get the colour.
        var tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);

        // clear tex
        var colors = tex.GetPixels(0);
        for (var i = 0; i < colors.Length; i++)
        {
            colors[i] = color;
        }

        tex.SetPixels(colors, 0);
        // Apply uploads the pixels; without it the GPU copy would not show the new colour.
        tex.Apply();

        return tex;
    }

    /**
    @brief Textureを拡大縮小する
    */
    public static void GUIScaleTexture(Rect rect, Texture tex, Color color, Vector2 scale, float angle = 0f, bool bCenter = true)
    {
        if (tex == null) return;

        // GUI.matrix and GUI.color are saved here and restored at the end, so later OnGUI drawing
        // is not scaled, rotated or tinted.
        var om = GUI.matrix;
        var oc = GUI.color;

        if (bCenter == true)
        {
            // With bCenter the given position becomes the centre of the rect instead of its
            // top-left corner.
            rect.x -= rect.width * 0.5f;
            rect.y -= rect.height * 0.5f;
        }

        // Scale and then rotation both pivot on the rect centre, each multiplying into GUI.matrix.
        GUIUtility.ScaleAroundPivot(scale, rect.center);
        GUIUtility.RotateAroundPivot(angle, rect.center);
        GUI.color = color;
        GUI.DrawTexture(rect, tex);

        GUI.color = oc;
        GUI.matrix = om;

    }

    public static void GUIRotateTexture(Rect rect, Texture tex, Color color, float angle, bool bCenter = true)
    {
        if (tex == null) return;

        var om = GUI.matrix;
        var oc = GUI.color;

        if (bCenter == true)
        {
            rect.x -= rect.width * 0.5f;
            rect.y -= rect.height * 0.5f;
        }

        GUIUtility.RotateAroundPivot(angle, rect.center);
        GUI.color = color;
        GUI.DrawTexture(rect, tex);

        GUI.color = oc;
        GUI.matrix = om;
    }
    /// <summary>
    /// Same matrix handling as GUIScaleTexture, but draws a GUI.Box with the style; there is no
    /// null check.
    /// </summary>
    public static void GUIScaleStyle(Rect rect, string label, GUIStyle style, Color color, Vector2 scale, float angle = 0f, bool bCenter = true)
    {
        var om = GUI.matrix;
        var oc = GUI.color;

        if (bCenter == true)
        {
            rect.x -= rect.width * 0.5f;
            rect.y -= rect.height * 0.5f;
        }

        GUIUtility.ScaleAroundPivot(scale, rect.center);
        GUIUtility.RotateAroundPivot(angle, rect.center);
        GUI.color = color;

        GUI.Box(rect, label, style);

        GUI.color = oc;
        GUI.matrix = om;
    }
    public static void GUIRotateStyle(Rect rect, string label, GUIStyle style, Color color, float angle, bool bCenter = true)
    {
        var om = GUI.matrix;
        var oc = GUI.color;

        if (bCenter == true)
        {
            rect.x -= rect.width * 0.5f;
            rect.y -= rect.height * 0.5f;
        }

        GUIUtility.RotateAroundPivot(angle, rect.center);
        GUI.color = color;

        GUI.Box(rect, label, style);

        GUI.color = oc;
        GUI.matrix = om;
    }

#endregion
    /// ********************************************* ///
    /// Zenlavan Utility
    /// ********************************************* ///
#region
    /// DateTimePHPからの時間取得
	public static DateTime GetEnumParse(DateTimePHP baseDate, ref DateTime dateTime, ref bool isInit)
	{
		// Parses only on the first call; once isInit is true, dateTime is returned as is and
		// baseDate is ignored. A null baseDate stores the default DateTime.
		if ( isInit == false ) 
		{
            DateTime entryStartTime = new DateTime();

			if ( baseDate != null ) 
			{
                entryStartTime = baseDate.Parse ();
			}

            dateTime = entryStartTime;

            isInit = true;
		}
			
		return dateTime;
	}

    /*! @brief テキストマスタの取得 */
    public static string GetText(int category, string textId)
    {
        // Returns an empty string when there is no LocalizeManager instance.
        if (LocalizeManager.Instance == null)
        {
            return string.Empty;
        }
        return LocalizeManager.Instance.TextMapper.GetText(category, textId);
    }

    /// 時間の文字列を返すヘルパー関数
    /// 返り値は {0}時間{1}分{2}秒
    public static string GetTimeStr(TimeSpan tspan, bool isZeroSec = false, string unitH = null, string unitF = null, bool useSpace = true)
    {
        // Picks one of three layouts: hours and minutes, minutes and seconds, or seconds only.
        // Example: 1 day 2 h 5 min 30 s gives "26", the Hour text, then "5" and the Minute text,
        // with the seconds dropped. unitH follows each number and unitF each label.
        var sb = new System.Text.StringBuilder();

        if (tspan.Hours > 0 || tspan.Days > 0)
        {
            // Days are folded into hours, so spans over a day keep counting up, e.g. 1 day 2 hours
            // gives 26.
            sb.Append(tspan.Hours + tspan.Days * 24);
            if(string.IsNullOrEmpty(unitH) == false) sb.Append(unitH);
            if (useSpace == true)
            {
                sb.Append(" ");
            }
            sb.Append(GetText(0, "Hour"));
            if (string.IsNullOrEmpty(unitF) == false) sb.Append(unitF);
            if (tspan.Minutes > 0)
            {
                if (useSpace == true)
                {
                    sb.Append(" ");
                }
                sb.Append(tspan.Minutes);
                if (string.IsNullOrEmpty(unitH) == false) sb.Append(unitH);
                if (useSpace == true)
                {
                    sb.Append(" ");
                }
                sb.Append(GetText(0, "Minute"));
                if (string.IsNullOrEmpty(unitF) == false) sb.Append(unitF);
            }
            return sb.ToString();
        }
        else if (tspan.Minutes > 0)
        {
            sb.Append(tspan.Minutes);
            if (string.IsNullOrEmpty(unitH) == false) sb.Append(unitH);
            if (useSpace == true)
            {
                sb.Append(" ");
            }
            sb.Append(GetText(0, "Minute"));
            if (string.IsNullOrEmpty(unitF) == false) sb.Append(unitF);
            // Seconds show when non-zero, or when zero with isZeroSec; e.g. 3 min 7 s gives "3",
            // the Minute text, then "07" and the Second text.
            if (tspan.Seconds > 0 || (isZeroSec == true && tspan.Seconds == 0))
            {
                if (useSpace == true)
                {
                    sb.Append(" ");
                }
                // Seconds are padded to two digits only in this branch.
                sb.AppendFormat("{0:00}", tspan.Seconds);
                if (string.IsNullOrEmpty(unitH) == false) sb.Append(unitH);
                if (useSpace == true)
                {
                    sb.Append(" ");
                }
                sb.Append(GetText(0, "Second"));
                if (string.IsNullOrEmpty(unitF) == false) sb.Append(unitF);
            }
            return sb.ToString();
        }
        else
        {
            // Under a minute, spans with non-negative seconds print them, e.g. 45 s gives "45";
            // negative seconds print "0". Milliseconds are never shown.
            if (tspan.Seconds >= 0)
            {
                sb.Append(tspan.Seconds);
                if (string.IsNullOrEmpty(unitH) == false) sb.Append(unitH);
                if (useSpace == true)
                {
                    sb.Append(" ");
                }
                sb.Append(GetText(0, "Second"));
                if (string.IsNullOrEmpty(unitF) == false) sb.Append(unitF);
                return sb.ToString();
            }
            else
            {
                sb.Append("0");
                if (string.IsNullOrEmpty(unitH) == false) sb.Append(unitH);
                if (useSpace == true)
                {
                    sb.Append(" ");
                }
                sb.Append(GetText(0, "Second"));
                if (string.IsNullOrEmpty(unitF) == false) sb.Append(unitF);
                return sb.ToString();
            }
        }
    }
    /// Level毎のパラメータを取得

    /// Cardパラメータのレベル補間結果から整数の
    public static int CalculateCardParameterByLevel(int level, int maxLevel, int minParam, int maxParam)
    {
        // Level 1 and any level at or above maxLevel return the end values directly.
        if (level == 1)
        {
            return minParam;
        }
        else if (level >= maxLevel)
        {
            return maxParam;
        }
        else
        {
            // Truncates toward zero. Example: level 5 of 10 with range 100-200 gives 100 + 0.5 ×
            // 100 = 150; level 0 also falls through here and gives minParam.
            return (int)((float)minParam + (float)level / (float)maxLevel * (float)(maxParam - minParam));
        }
    }
    public static int CalculateCardParameterByLevelBonus(int level, int maxLevel, int minParam, int maxParam, int Bonus)
    {
        float val = CalculateCardParameterByLevel(level, maxLevel, minParam, maxParam);

        // Bonus is a percentage of the already truncated level value, e.g. 150 with Bonus 10 gives
        // 165.
        val = val + ((val * Bonus) / 100);
        return (int)val;
    }

    // 装備補正
    public static int CalculateCharParameter(int card_param, int mst_param)
    {
        return card_param + mst_param;
    }

#endregion
    /// ********************************************* ///
    /// Zenlavan ResourcesUtility
    /// ********************************************* ///
#region
    /**
    @brief Unloadを確実にし、かつGC
    */
    public static EnhancedEnumerator SafeUUAGC()
    {
        // Exposes the iterator as an EnhancedEnumerator so callers can run it as a coroutine.
        return _SafeUUAGC().AsEnhanced();
    }

    static IEnumerator _SafeUUAGC()
    {
        {
            // The unload runs to the end first, forwarding each yielded value, and only then is GC
            // queued.
            var coroutine = ResourceUtility.SafeUnloadUnusedAssets();
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }

        {
            // Waits one frame at a time until the GC task reports completion.
            var task = JobManager.GetInstance(true).AddCreateTaskGC(true); // GC
            while( task.IsCompleted == false ) yield return null;
        }
    }
#endregion

    /// ********************************************* ///
    /// Zenlavan DownloadAssetBundle Utility
    /// ********************************************* ///
#region
    /*! AssetBundleのダウンロード（Texture2D指定）*/
    public static EnhancedEnumerator LoadSimpleAssetBundleTexture(
        string filename,
        string downloadURL,
        string cachesPath,
        System.Action<DownloadAssetBundle.Result> completeCallback = null
    )
    {
        // Returns an EnhancedEnumerator over the load, forwarding each value the load yields.
        return LoadSimpleAssetBundleTextureImpl(filename, downloadURL, cachesPath, completeCallback).AsEnhanced();
    }

    static IEnumerator LoadSimpleAssetBundleTextureImpl(
        string filename,
        string downloadURL,
        string cachesPath,
        System.Action<DownloadAssetBundle.Result> completeCallback = null
    )
    {
        // ロード時の設定情報
        var loadNotification = new DownloadAssetBundle.Notification(
            downloadURL,
            downloadURL.Replace("/resource/", "/md5resource/"),
            WWW.EscapeURL(System.DateTime.Now.ToString()),
            cachesPath,
            new DownloadResourceManager.DownloadOption(
                forceDownload: false,             // ファイルの有無に関わらず、強制的にダウンロードする
                updateCache: false,             // 読み込みに成功したらHDD上のキャッシュを削除してでも更新する
                noCache: false,             // HDD上のキャッシュを無視して直接ダウンロードする
                loadETag: true    // loadETagで読み込む
            ),
            null,
            (type, current, total) =>
            {
            },
            null,
            PackUtility.Version.Default);


        // Loads "<filename>.assetbundle" under "Resource"; the second URL passed to the
        // notification swaps the "/resource/" segment for "/md5resource/", and the escaped current
        // time is passed along with it.
        var ABcoroutine = DownloadAssetBundle.Load(
            string.Format("{0}.assetbundle", filename),
            "Resource",
            string.Empty,
            loadNotification,
            completeCallback
            );


        while (ABcoroutine.MoveNext())
        {
            yield return ABcoroutine.Current;
        }

        // The load's last Current is wrapped in an EndEnumerator as the final yielded value.
        yield return new EndEnumerator(ABcoroutine.Current);
    }
#endregion
    /// ************************************************ ///
    /// Curveの実装
    /// ************************************************ ///
#region
    /**
    __/～/"
    パス軌道
    */
    public class Curve
    {
        /// <summary>
        /// Selects the interpolation used by GetPos(float).
        /// </summary>
        public enum eMODE
        {
            CatmullRom = 0,
            Bezier = 1,
            BSpline = 2,
            Linear = 3,
        };

        private eMODE mMode;

        private eMODE mModeOld;
        /// <summary>
        /// Set by edits near the ends of the list; GetPos(float) uses it to rebuild the padding
        /// points.
        /// </summary>
        private bool isChange;
        /// <summary>
        /// 0 is open, 1 is closed through the padding only, and 2 is closed with a copy of the
        /// first point appended as an extra point.
        /// </summary>
        private int mLoopMode = 0;
        /// <summary>
        /// Segment index chosen by the last GetPos(float) call outside Bezier mode; isLastIndex
        /// reads it.
        /// </summary>
        [Disable]
        public int Idx;

        /// <summary>
        /// User points sit at 1..Count-2; index 0 and the last index are padding that supplies the
        /// outer control points for four-point segments.
        /// </summary>
        public List<Vector3> mPointList = new List<Vector3>();

        public Curve() { }

        public eMODE Mode
        {
            get { return mMode; }
            set
            {
                // isChange is raised only for a real mode change.
                if (mModeOld != value)
                {
                    isChange = true;
                }
                mMode = value;
                mModeOld = mMode;
            }
        }

        public bool isLoop
        {
            get { return mLoopMode > 0; }
        }

        public void Add(Vector3 pos)
        {
            // Keeps one padding slot at each end: the first Add gives [p0, p0], the second [p0,
            // p0, p1, p1], and a third replaces the trailing pad to give [p0, p0, p1, p2, p2].
            if (mPointList.Count == 0 || mPointList.Count == 2)
            {
                mPointList.Add(pos);
            }
            else
            {
                mPointList[mPointList.Count - 1] = pos;
            }
            mPointList.Add(pos);

            isChange = true;
        }

        public void SetPos(int no, Vector3 pos)
        {
            // no counts user points; out-of-range values, negatives included, go to the last
            // point.
            int c = mPointList.Count - 2;
            if (c <= 0)
            {
                return;
            }
            int m = c - 1;
            if (no < 0 || no >= c) no = m;
            // The first and last user points feed the padding, so moving them raises isChange.
            if (no == 0)
            {
                isChange = true;
            }
            else if (no == m)
            {
                isChange = true;
            }
            // B-spline padding is built from two points at each end, so the second and
            // second-to-last points matter as well.
            if (isChange == false && mMode == eMODE.BSpline)
            {
                if (no == 1)
                {
                    isChange = true;
                }
                else if (no == m - 1)
                {
                    isChange = true;
                }
            }
            mPointList[no + 1] = pos;
        }

        public Vector3 GetPos(int no)
        {
            int c = mPointList.Count - 2;
            if (c <= 0)
            {
                return Vector3.zero;
            }
            int m = c - 1;
            if (no < 0 || no >= c) no = m;
            return mPointList[no + 1];
        }

        public void Sub(int idx)
        {
            // Unlike SetPos, idx here is a raw list index, padding included.
            int m = mPointList.Count - 1;
            if (idx < 0 || idx > m) return;
            mPointList.RemoveAt(idx);
            if (idx == 0 || idx == 1)
            {
                isChange = true;
            }
            else if (idx == m - 1 || idx == m)
            {
                isChange = true;
            }
        }

        public void SetLoop(bool bActive, bool bLoop = true)
        {
            // Drops the point appended by an earlier mode 2 before re-laying the padding.
            if (mLoopMode == 2)
            {
                mPointList.RemoveAt(mPointList.Count - 1);
            }
            if (bActive == true)
            {
                if (bLoop == true)
                {
                    // Add replaces the trailing pad with the first user point and appends one
                    // more; then pad 0 takes the last user point and the new tail the second, so
                    // [p0, u1, u2, u3, p4] becomes [u3, u1, u2, u3, u1, u2].
                    Add(mPointList[1]);

                    mPointList[0] = mPointList[mPointList.Count - 3];
                    mPointList[mPointList.Count - 1] = mPointList[2];

                    mLoopMode = 2;
                }
                else
                {
                    // Closed without an extra segment: the pads wrap to the opposite end, so the
                    // end tangents follow the other end of the path.
                    mPointList[0] = mPointList[mPointList.Count - 2];
                    mPointList[mPointList.Count - 1] = mPointList[1];

                    mLoopMode = 1;
                }
            }
            else
            {
                // Open: each pad copies its neighbour.
                mPointList[0] = mPointList[1];
                mPointList[mPointList.Count - 1] = mPointList[mPointList.Count - 2];

                mLoopMode = 0;
            }
        }

        public int Count(bool bTotal = false)
        {
            if (bTotal == true)
            {
                return mPointList.Count;
            }
            // Mode 2 leaves out the appended copy of the first point.
            if (mLoopMode == 2) return mPointList.Count - 3;
            return mPointList.Count - 2;
        }

        public bool isLastIndex(int idx = -1)
        {
            if (idx < 0) idx = Idx;
            // getSplineT yields segments 0..Count-4 of the full list, so idx at or past Count-4 is
            // the last segment.
            int m = mPointList.Count - 4;
            if (idx >= m) return true;
            return false;
        }

        public void Clear()
        {
            mPointList.Clear();
            mLoopMode = 0;
        }

        public Vector3 GetPos(float time)
        {
            // Fewer than four entries means fewer than two user points, so the first entry is
            // returned.
            if (mPointList.Count < 4)
            {
                return mPointList[0];
            }
            if (time < 0.0f) time = 0.0f;
            else if (time > 1.0f) time = 1.0f;

            float t = time;
            // Bezier takes every user point, pads excluded, as the control points of one curve of
            // degree c-1.
            if (mMode == eMODE.Bezier)
            {
                int c = mPointList.Count - 2;
                Vector3[] pointList = new Vector3[c];
                mPointList.CopyTo(1, pointList, 0, c);
                return getPosByBezier(pointList, c, t);
            }

            Idx = getSplineT(out t, mPointList.Count, time);

            if (mMode == eMODE.Linear)
            {
                // Lerps between the two user points on each side of the segment.
                return Vector3.Lerp(mPointList[Idx + 1], mPointList[Idx + 2], t);
            }

            if (mMode == eMODE.BSpline)
            {
                if (isChange == true)
                {
                    if (isLoop == false)
                    {
                        // For an open curve the pads are mirrored, e.g. pad 0 = p1 + (p1 - p2),
                        // which makes the B-spline start exactly on the first point.
                        int m = mPointList.Count - 1;
                        Vector3 v1 = mPointList[1] - mPointList[2];
                        mPointList[0] = mPointList[1] + v1;
                        Vector3 v2 = mPointList[m - 1] - mPointList[m - 2];
                        mPointList[m] = mPointList[m - 1] + v2;
                    }
                }
                return getPosByBSpline(mPointList[Idx], mPointList[Idx + 1], mPointList[Idx + 2], mPointList[Idx + 3], t);
            }

            if (mMode == eMODE.CatmullRom)
            {
                if (isChange == true)
                {
                    if (isLoop == false)
                    {
                        int m = mPointList.Count - 1;
                        // Catmull-Rom pads copy the end points, giving end tangents of half the
                        // first and last edge.
                        mPointList[0] = mPointList[1];
                        mPointList[m] = mPointList[m - 1];
                        isChange = false;
                    }
                }
                return getPosByCatmullRom(mPointList[Idx], mPointList[Idx + 1], mPointList[Idx + 2], mPointList[Idx + 3], t);
            }

            return mPointList[0];
        }

        public float GetPos(Vector3 src, out Vector3 dst)
        {
            // Finds the user point nearest src, projects src onto the nearby polyline edges, and
            // turns the best projection into a curve time. Returns -1 when there are fewer than
            // two user points or no edge accepts a projection.
            int c = Count();
            dst = Vector3.zero;
            if (c >= 2)
            {
                int tIdx = -1;
                float dist = -1;
                for (int i = 0; i < c; i++)
                {
                    Vector3 check = GetPos(i);
                    float d = Vector3.Magnitude(check - src);

                    if (dist < 0 || dist > d)
                    {
                        tIdx = i;
                        dist = d;
                    }
                }
                // The edge search is limited to about two points on each side of the nearest
                // point, clamped to the point range.
                int sIdx = tIdx - 2;
                if (sIdx < 0)
                {
                    sIdx = 0;
                }
                else if (sIdx > c - 3)
                {
                    sIdx = c - 3;
                }

                int eIdx = tIdx + 2;
                if (eIdx > c)
                {
                    eIdx = c;
                }
                else if (eIdx < 3)
                {
                    eIdx = 3;
                }

                tIdx = -1;
                dist = float.MaxValue;

                Vector3 temp = GetPos(sIdx);
                Vector3 diff2 = Vector3.zero;
                Vector3 direction2 = Vector3.zero;
                for (int i = sIdx + 1; i < eIdx; i++)
                {
                    Vector3 t = GetPos(i);
                    Vector3 diff = t - temp;
                    Vector3 proj = src - temp;
                    // The projection of src - temp onto the edge is parallel to it, so the
                    // per-axis checks below hold only when it lies between the edge's two ends.
                    Vector3 direction = Vector3.Project(proj, diff);

                    bool bHit = true;
                    // An axis along which the edge does not move is not checked.
                    if (diff.x > 0)
                    {
                        if (direction.x < 0.0f || direction.x > diff.x) bHit = false;
                    }
                    else if (diff.x < 0)
                    {
                        if (direction.x > 0.0f || direction.x < diff.x) bHit = false;
                    }

                    if (bHit == true)
                    {
                        if (diff.y > 0)
                        {
                            if (direction.y < 0.0f || direction.y > diff.y) bHit = false;
                        }
                        else if (diff.y < 0)
                        {
                            if (direction.y > 0.0f || direction.y < diff.y) bHit = false;
                        }
                    }

                    if (bHit == true)
                    {
                        if (diff.z > 0)
                        {
                            if (direction.z < 0.0f || direction.z > diff.z) bHit = false;
                        }
                        else if (diff.z < 0)
                        {
                            if (direction.z > 0.0f || direction.z < diff.z) bHit = false;
                        }
                    }

                    if (bHit == true)
                    {
                        // Distance from src to its projected point on this edge.
                        float d = (direction + temp - src).magnitude;
                        if (dist > d)
                        {
                            tIdx = i;
                            diff2 = diff;
                            direction2 = direction;
                            dist = d;
                        }
                    }

                    temp = t;
                }

                if (tIdx > 0)
                {
                    // Spaces the edges evenly in time, matching getSplineT's 1/(length-3) for an
                    // open curve. Example: with 4 points d is 1/3, so edge 1-2 covers 1/3 to 2/3,
                    // and a projection halfway along it gives 0.5.
                    float d = 1.0f / (c - 1);

                    float s = d * (tIdx - 1);
                    float e = d * (tIdx);

                    // Fraction along the chosen edge, 0 at its start and 1 at its end.
                    float offs = direction2.magnitude / diff2.magnitude;
                    float pathPos = Mathf.Lerp(s, e, offs);
                    dst = GetPos(pathPos);

                    return pathPos;
                }
            }
            return -1;
        }

        //変化点Indexと時間を取得
        int getSplineT(out float t, int length, float time)
        {
            // Splits 0..1 into length-3 segments. Example: length 6 gives v 1/3; time 0.5 gives
            // idx 1 and t 0.5; time 1 gives idx 2 and t 1, because subtracting Epsilon keeps 1 in
            // the last segment. With 4 or fewer entries there is one segment and t is time.
            int idx = 0;
            if (length > 4)
            {
                float v = 1.0f / (length - 3);
                idx = (int)((time - Utility.Epsilon) / v);
                t = v * idx;
                t = time - t;
                t = t / v;
            }
            else t = time;
            return idx;
        }

        //CatmullRom Spline
        private Vector3 getPosByCatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            // Hermite form with tangents of half the neighbour differences, so t 0 gives p1 and t
            // 1 gives p2.
            Vector3 s = 0.5f * (p2 - p0);
            Vector3 e = 0.5f * (p3 - p1);
            float t2 = t * t;
            float t3 = t2 * t;
            return (2f * p1 - 2f * p2 + s + e) * t3 + (-3f * p1 + 3f * p2 - 2f * s - e) * t2 + s * t + p1;
        }

        //Bezier算出
        void getCalcBezier(ref Vector3 ret, Vector3[] ps, int n, float t)
        {
            // Builds binomial coefficients from Pascal's row {1, 2, 1}, adding neighbours once per
            // extra point; e.g. n 4 gives {1, 3, 3, 1}.
            List<int> items = new List<int>() { 1, 2, 1 };
            for (int i = 3; i < n; ++i)
            {
                int p = 1;
                for (int j = 1; j < items.Count; ++j)
                {
                    int c = items[j];
                    items[j] += p;
                    p = c;
                }
                items.Add(1);
            }

            // Sums the Bernstein terms C(n-1,i)·(1-t)^(n-1-i)·t^i·ps[i], adding into ret, so the
            // caller must pass in zero; with n 2 only the end terms apply and the result is
            // linear.
            int mm = n - 1;
            float dt = (1.0f - t);
            int mty = mm;
            for (int i = 0; i < n; i++)
            {
                if (i == 0)
                {
                    ret = ret + Mathf.Pow(dt, mty) * ps[i];
                }
                else if (i == mm)
                {
                    ret = ret + Mathf.Pow(t, i) * ps[i];
                }
                else
                {
                    ret = ret + items[i] * Mathf.Pow(dt, mty) * Mathf.Pow(t, i) * ps[i];
                }
                mty--;
            };
        }

        //Bezier Spline
        private Vector3 getPosByBezier(Vector3[] ps, int n, float t)
        {
            Vector3 ret = Vector3.zero;
            // Above 32 points nothing is computed and Vector3.zero is returned.
            if (n > 32)
            {
                //数字が大きくなるとオーバーフローする。とりあえず32個以上はスルー
            }
            else
            {
                getCalcBezier(ref ret, ps, n, t);
            }
            return ret;
        }

        //B-Spline算出
        private Vector3 getPosByBSpline(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            // Uniform cubic B-spline weights that always sum to 1; at t 0 they are 1/6, 4/6, 1/6,
            // 0, so the curve passes near p1 but not through it unless the points are set up for
            // it.
            float tt = t * t;
            float ttt = tt * t;
            float r = 1f / 6f;
            float wk0 = (-1f * ttt + 3f * tt - 3f * t + 1f) * r;
            float wk1 = (3f * ttt - 6f * tt + 4f) * r;
            float wk2 = (-3f * ttt + 3f * tt + 3f * t + 1f) * r;
            float wk3 = ttt * r;
            return p0 * wk0 + p1 * wk1 + p2 * wk2 + p3 * wk3;
        }
    }
#endregion

    /// ************************************************ ///
    /// Easeの実装
    /// ************************************************ ///
#region
    public class Ease
    {
        /// <summary>
        /// Inner control values of a cubic Bezier running from 0 to 1.
        /// </summary>
        private float mPoint1;
        private float mPoint2;

        public Ease(float point1, float point2)
        {
            mPoint1 = point1;
            mPoint2 = point2;
        }

        /// <summary>
        /// These give t³ for EaseIn, 3t² - 2t³ for EaseInOut and about t for Linear.
        /// </summary>
        public static readonly Ease EaseInOut = new Ease(0f, 1f);
        public static readonly Ease EaseIn = new Ease(0f, 0f);
        public static readonly Ease EaseOut = new Ease(1f, 1f);
        public static readonly Ease Linear = new Ease(0.33333f, 0.66666f);
        public static readonly Ease EaseInOut2 = new Ease(1f, 0f);

        public float Get(float t)
        {
            // Expands 3p1·t(1-t)² + 3p2·t²(1-t) + t³ into powers of t, so Get(0) is 0 and Get(1)
            // is 1 for any points.
            var c = 3.0f * mPoint1 - 3.0f * mPoint2 + 1.0f;
            var b = 3.0f * mPoint2 - 6.0f * mPoint1;
            var a = 3.0f * mPoint1;
            return (t * a) + (t * t * b) + (t * t * t * c);
        }
    };
#endregion
    /// ************************************************ ///
    /// x, y, z を min, max で指定する構造体
    /// ************************************************ ///
#region
    public struct MinMax
    {
        public Vector2 min;
        public Vector2 max;
        public MinMax(float xMin, float yMin, float xMax, float yMax)
        {
            min.x = xMin;
            min.y = yMin;
            max.x = xMax;
            max.y = yMax;
        }

        public MinMax(Vector2 Min, Vector2 Max)
        {
            min = Min;
            max = Max;
        }

        /// <summary>
        /// Swaps per axis so that min is no greater than max afterwards.
        /// </summary>
        public void Diagnose()
        {
            float temp;
            if (min.x > max.x)
            {
                temp = min.x;
                min.x = max.x;
                max.x = temp;
            }
            if (min.y > max.y)
            {
                temp = min.y;
                min.y = max.y;
                max.y = temp;
            }
        }
    }

    public struct fMinMax
    {
        public float min;
        public float max;
        public fMinMax(float Min, float Max)
        {
            min = Min;
            max = Max;
        }

        public fMinMax(Vector2 minMax)
        {
            min = minMax.x;
            max = minMax.y;
        }

        /// <summary>
        /// Widens the range down to x; Min(Vector2) reads .x and Max(Vector2) reads .y, the same
        /// layout ToVector2 writes.
        /// </summary>
        public void Min(float x)
        {
            if (min > x) min = x;
        }

        public void Min(Vector2 minMax)
        {
            if (min > minMax.x) min = minMax.x;
        }

        public void Max(float y)
        {
            if (max < y) max = y;
        }

        public void Max(Vector2 minMax)
        {
            if (max < minMax.y) max = minMax.y;
        }

        public Vector2 ToVector2()
        {
            return new Vector2(min, max);
        }

        public void Diagnose()
        {
            if (min > max)
            {
                float temp = min;
                min = max;
                max = temp;
            }
        }
    }

    public struct vMinMax
    {
        public Vector3 min;
        public Vector3 max;
        public vMinMax(float xMin, float yMin, float zMin, float xMax, float yMax, float zMax)
        {
            min.x = xMin;
            min.y = yMin;
            min.z = zMin;
            max.x = xMax;
            max.y = yMax;
            max.z = zMax;
        }

        public vMinMax(Vector3 Min, Vector3 Max)
        {
            min = Min;
            max = Max;
        }

        public void Diagnose()
        {
            float temp;
            if (min.x > max.x)
            {
                temp = min.x;
                min.x = max.x;
                max.x = temp;
            }
            if (min.y > max.y)
            {
                temp = min.y;
                min.y = max.y;
                max.y = temp;
            }
            if (min.z > max.z)
            {
                temp = min.z;
                min.z = max.z;
                max.z = temp;
            }
        }
    }

    /// リングバッファ
    public class SimpleRingBuffer<T>
    {
        private T[] mRingBuffer;
        private int mBufferMax;
        private int mWriteCounter;

        private T mLastData;

        /// <summary>
        /// A max of 0 or less leaves the buffer null; SetBuffer then ignores writes and GetBuffer()
        /// returns an empty array.
        /// </summary>
        public SimpleRingBuffer(int max)
        {
            if (max <= 0) return;
            mRingBuffer = new T[max];

            mBufferMax = max;
            mWriteCounter = 0;

        }
        public void SetBuffer(T data)
        {
            if (mRingBuffer != null)
            {
                // mWriteCounter counts all writes, so the slot is its remainder; with max 3,
                // writing a, b, c, d leaves slots [d, b, c] and a counter of 4.
                int pos = mWriteCounter % mBufferMax;
                mLastData = data;
                mRingBuffer[pos] = mLastData;
                mWriteCounter++;
                // The counter restarts at 0 before it can overflow; after that the buffer reads as
                // if only the writes since the restart existed.
                if (2000000000 <= mWriteCounter)
                {
                    mWriteCounter = 0;
                }
            }
        }

        // 現在蓄えられている値を取得
        public T[] GetBuffer()
        {
            var get_data = new List<T>();
            // Newest first, up to max entries; with the example above it gives [d, c, b].
            for (int rp = 1; rp <= mBufferMax; ++rp)
            {

                int wc = mWriteCounter - rp;
                if (wc < 0)
                {
                    break;
                }
                int getPos = wc % mBufferMax;

                get_data.Add(mRingBuffer[getPos]);
            }
            return get_data.ToArray();
        }

        // 特定の位置から値を取得（最新のものが0)
        public T GetBuffer(int offs)
        {
            // 0, negative and too-large offsets return the newest value.
            if (offs <= 0 || offs >= mBufferMax)
            {
                return mLastData;
            }

            // offs 1 is the value one before the newest, e.g. counter 4 gives wc 2, which is c.
            int wc = mWriteCounter - (offs + 1);	//最新から古いIdxの方へ
            int getPos = 0;
            if (wc < 0)
            {
                // Before the buffer has filled, an offset past the written data returns slot 0,
                // the oldest value.
                if (mWriteCounter < mBufferMax)
                {
                    return mRingBuffer[0];
                }
                getPos = mWriteCounter % mBufferMax;
            }

            getPos = wc % mBufferMax;

            return mRingBuffer[getPos];
        }

        // 現在値を取得
        public T GetLastBuffer()
        {
            return mLastData;
        }

        public void Reset()
        {
            // Only the counter is cleared; the slots and the last value remain, so GetBuffer(int)
            // and GetLastBuffer can still return old data.
            mWriteCounter = 0;
        }
    }

    /// *********************************************** ///
    /// 2組のObjectをまとめる汎用Class
    /// *********************************************** ///
#region
    public class Tuple<T1, T2>
    {
        /// <summary>
        /// The internal constructor lets only this assembly create pairs, and the private setters
        /// keep them read-only outside the class.
        /// </summary>
        internal Tuple(T1 _first, T2 _second)
        {
            first = _first;
            second = _second;
        }
        public T1 first { get; private set; }
        public T2 second { get; private set; }
    }
#endregion
    /// *********************************************** ///
    /// 軸選択用
    /// *********************************************** ///
#region
    public enum eAxis
    {
        /// <summary>
        /// W is 3.
        /// </summary>
        X = 0,
        Y,
        Z,
        W
    };
#endregion

#endregion

    // フラグの別名: 同じフラグは ChrDefine.ANMF などの値を指す
    public class ET2F
    {
        public const uint FLOATFLOORONGROUND = 0x00000020u;
    }
    public class ETCF
    {
        public const uint FOOT_GROUND = 0x00000010u;
    }
    public class NO2F
    {
        public const uint FOOT_NOT = 0x00010000u;
    }
    public class NOTF
    {
        /// <summary>
        /// Both names hold the same bit.
        /// </summary>
        public const uint END_FLAG = 0x00000100u;
        public const uint END_COUNTER = 0x00000100u;
    }
    /// <summary>
    /// C# masks a uint shift count to 5 bits, so no 32 gives 1, the same as 0.
    /// </summary>
    public static uint Bit32(int no) { return 1u << no; }
}
