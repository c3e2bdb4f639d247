/*
 * Turns attitude and heading telegrams from an MTObj source into heading, pitch and roll values,
 * and republishes them through one event. The constructor attaches six decoders to the source's
 * per-telegram events, and Dispose detaches them. Each decoder reads its bytes as ASCII or binary
 * and pulls numbers out with an anchored regex or fixed byte offsets. It stores them in shared
 * fields and then raises OnHeadingPitchRollUpdate with the current heading, pitch and roll. The
 * fields keep their values between telegrams, so a heading-only telegram reports whatever pitch
 * and roll were stored last. Exceptions are caught in each decoder and written to debug output.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Fusion.Utilities;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NorreTra;


internal class CTelegramDecoder : IDisposable
{

    private static byte COMMA = (byte)',';
    /// <summary>
    /// Backing delegate for OnHeadingPitchRollUpdate. It is null while nobody is subscribed, and
    /// only the synchronized add and remove accessors change it.
    /// </summary>
    private HeadingPitchRollUpdate m_HeadingPitchRollUpdate;
    public delegate void HeadingPitchRollUpdate(float fHeadingDegs, float fPitchDegs, float fRollDegs);
    /// <summary>
    /// Telegram source whose events feed the decoders. It must be non-null, because the constructor
    /// subscribes through it at once.
    /// </summary>
    private MTObj m_NorreTra;

    /// <summary>
    /// Latest decoded angles in degrees. Each decoder overwrites only the values its telegram
    /// carries, and the other values keep what an earlier telegram stored.
    /// </summary>
    private float m_fHeading;
    private float m_fPitch;
    private float m_fRoll;
    /// <summary>
    /// Only TSS2 writes heave, and the update event does not carry it.
    /// </summary>
    private float m_fHeave;
    /// <summary>
    /// Only HCHDG sets deviation and variation, with W stored as negative. The update event does
    /// not carry them.
    /// </summary>
    private float m_fMagDeviation;
    private float m_fMagVariation;

    #region Constructor/Destructor

    /// <summary>
    /// Handlers are attached before the values are zeroed, so the source object must be fully
    /// usable when it is passed in.
    /// </summary>
    public CTelegramDecoder(MTObj MT)
    {
        m_NorreTra = MT;
        SubscribeTelegrams();
        InitializeValues();
    }
	private void Cleanup()
	{
		UnSubscribeTelegrams();
	}
    /// <summary>
    /// Resets only heading, pitch and roll, and raises no event. Heave, deviation and variation
    /// keep their values.
    /// </summary>
    public void InitializeValues()
    {
      m_fHeading = 0.0f;
      m_fPitch = 0.0f;
      m_fRoll = 0.0f;
    }

    /// <summary>
    /// New delegate instances with the same target and method compare equal, so these removals
    /// detach the handlers that SubscribeTelegrams added.
    /// </summary>
    private void UnSubscribeTelegrams()
    {
	  m_NorreTra.OnSendMsgHCHDM -= new MTObj.SendMessageDelegate(DecodeTelegramHCHDM);
	  m_NorreTra.OnSendMsgHCHDG -= new MTObj.SendMessageDelegate(DecodeTelegramHCHDG);
      m_NorreTra.OnSendMsgTSS2  -= new MTObj.SendMessageDelegate(DecodeTelegramTSS2);
      m_NorreTra.OnSendMsgPHTRO -= new MTObj.SendMessageDelegate(DecodeTelegramPHTRO);
      m_NorreTra.OnSendMsgPRDID -= new MTObj.SendMessageDelegate(DecodeTelegramPRDID);
      m_NorreTra.OnSendMsgEM1000-= new MTObj.SendMessageDelegate(DecodeTelegramEM1000);

    }

    #endregion

    #region Telegram subscription

    /// <summary>
    /// Subscribe telegrams
    /// </summary>
    private void SubscribeTelegrams()
    {
	  m_NorreTra.OnSendMsgHCHDM += new MTObj.SendMessageDelegate(DecodeTelegramHCHDM);
	  m_NorreTra.OnSendMsgHCHDG += new MTObj.SendMessageDelegate(DecodeTelegramHCHDG);
      m_NorreTra.OnSendMsgTSS2  += new MTObj.SendMessageDelegate(DecodeTelegramTSS2);
      m_NorreTra.OnSendMsgPHTRO += new MTObj.SendMessageDelegate(DecodeTelegramPHTRO);
      m_NorreTra.OnSendMsgPRDID += new MTObj.SendMessageDelegate(DecodeTelegramPRDID);
      m_NorreTra.OnSendMsgEM1000+= new MTObj.SendMessageDelegate(DecodeTelegramEM1000);
    }

    #endregion

    #region Decoding

    /// <summary>
    /// Decodes the HCHDM NMEA adaptation telegram
    /// </summary>
    /// <param name="Msg">The message to decode</param>
    private void DecodeTelegramHCHDM(ref byte[] Msg)
    {
	 Encoding AsciiEncoding = null;
	 string HCHDMStr = null;
     string strRegex = null;
     Regex r = null;
	 Match m = null;
	 Group Heading = null;

      try
      {
	    AsciiEncoding = Encoding.ASCII;
	    HCHDMStr = AsciiEncoding.GetString(Msg);

        // Needs a decimal point in the heading, followed by M. For example, "$HCHDM,123.4,M" gives
        // 123.4, while "$HCHDM,123,M" does not match and leaves the heading unchanged.
        strRegex = @"^\$HCHDM,([0-9]+\.[0-9]+),([M])";
	    r = new Regex(strRegex, RegexOptions.Singleline);
	    m = r.Match(HCHDMStr);

        // Groups.Count is fixed by the pattern (two groups plus the whole match), so on success
        // this test depends only on m.Success.
        if (m.Success && m.Groups.Count == 3)
         {
			Heading        = m.Groups[1];
			m_fHeading     = (float)System.Convert.ToDecimal(Heading.Captures[0].ToString(), CultureInfo.InvariantCulture);
		 }
		// Raised even when the match fails, which re-reports the stored values. An exception
		// thrown by a subscriber is caught and logged below.
		raise_OnHeadingPitchRollUpdate(m_fHeading, m_fPitch, m_fRoll);
      }
      catch (Exception x)
      {
        System.Diagnostics.Debug.WriteLine(x.ToString());
      }

    }
/// <summary>
    /// Decodes the HCHDG NMEA true adaptation telegram
    /// </summary>
    /// <param name="Msg">The message to decode</param>
	private void DecodeTelegramHCHDG(ref byte[] Msg)
    {
	 Encoding AsciiEncoding = null;
	 string HCHDGStr = null;
     string strRegex = null;
     Regex r = null;
	 Match m = null;
	 Group Heading = null;
	 Group MagDeviationValueGrp = null;
	 Group MagDeviationSignGrp = null;
	 Group MagVariationValueGrp = null;
	 Group MagVariationSignGrp = null;

      try
      {
	    AsciiEncoding = Encoding.ASCII;
	    HCHDGStr = AsciiEncoding.GetString(Msg);

        // Heading is required, while deviation, variation and their E/W letters are optional, but
        // all commas must be present. For example, "$HCHDG,98.3,0.0,E,12.6,W" gives heading 98.3,
        // deviation 0.0 and variation -12.6.
        strRegex = @"^\$HCHDG,([0-9]+\.[0-9]+),([0-9]+\.[0-9]+)?,([EW])?,([0-9]+\.[0-9]+)?,([EW])?";
	    r = new Regex(strRegex, RegexOptions.Singleline);
	    m = r.Match(HCHDGStr);

        if (m.Success && m.Groups.Count == 6)
         {
			Heading        = m.Groups[1];
			m_fHeading     = (float)System.Convert.ToDecimal(Heading.Captures[0].ToString(), CultureInfo.InvariantCulture);

			MagDeviationValueGrp = m.Groups[2];
			// An empty optional field has no captures, so the previously stored deviation is kept.
			if (MagDeviationValueGrp.Captures.Count > 0)
			{
				m_fMagDeviation     = (float)System.Convert.ToDecimal(MagDeviationValueGrp.Captures[0].ToString(), CultureInfo.InvariantCulture);

				MagDeviationSignGrp  = m.Groups[3];
				// Only W negates the value. E, or a missing letter, leaves it positive.
				if (MagDeviationSignGrp.Captures.Count > 0 && string.Compare(MagDeviationSignGrp.Captures[0].ToString(),"W") == 0)
					m_fMagDeviation = (float)(m_fMagDeviation*-1.0);
			}
			MagVariationValueGrp = m.Groups[4];
			if (MagVariationValueGrp.Captures.Count > 0)
			{
				m_fMagVariation     = (float)System.Convert.ToDecimal(MagVariationValueGrp.Captures[0].ToString(), CultureInfo.InvariantCulture);

				MagVariationSignGrp  = m.Groups[5];
				if (MagVariationSignGrp.Captures.Count > 0 && string.Compare(MagVariationSignGrp.Captures[0].ToString(),"W") == 0)
					m_fMagVariation = (float)(m_fMagVariation*-1.0);
			}
		 }
		raise_OnHeadingPitchRollUpdate(m_fHeading, m_fPitch, m_fRoll);
      }
      catch (Exception x)
      {
        System.Diagnostics.Debug.WriteLine(x.ToString());
      }

    }

    /// <summary>
    /// Decodes the TSS2 telegram
    /// </summary>
    /// <param name="Msg">The message to decode</param>
    private void DecodeTelegramTSS2(ref byte[] Msg)
    {
      Encoding AsciiEncoding = null;
      String tss2Str = null;
      string strRegex = null;
      Regex r = null;
      Match m = null;
      float scale;
      Group HeadingGrp  = null;
      Group PitchGrp    = null;
      Group RollGrp     = null;
      Group HeaveGrp    = null;

      try
      {
        // TSS2 fields are whole numbers in hundredths of a unit, so each is multiplied by 0.01.
        scale = 0.01f;

        AsciiEncoding = Encoding.ASCII;
        tss2Str = AsciiEncoding.GetString(Msg);

        // The order is heading, heave, roll, then pitch, and each signed field starts with a space
        // or a minus sign. For example, ":12345 -0123H 0456 -0789F" gives heading 123.45, heave
        // -1.23, roll 4.56 and pitch -7.89.
        strRegex = @"^\:([0-9]{5})\s([ -][0-9]{4})[HhFf]([ -][0-9]{4})\s([ -][0-9]{4})[HhFf]";
        r = new Regex(strRegex, RegexOptions.Singleline);
        m = r.Match(tss2Str);

        if (m.Success && m.Groups.Count == 5)
         {
          HeadingGrp        = m.Groups[1];
          // No culture is passed here, but the captures hold only digits and a sign, so there is
          // no decimal separator to interpret.
          m_fHeading        = scale * (float)System.Convert.ToDecimal(HeadingGrp.Captures[0].ToString());

          HeaveGrp          = m.Groups[2];
          m_fHeave          = scale * (float)System.Convert.ToDecimal(HeaveGrp.Captures[0].ToString());

          RollGrp           = m.Groups[3];
          m_fRoll           = scale * (float)System.Convert.ToDecimal(RollGrp.Captures[0].ToString());

          PitchGrp          = m.Groups[4];
          m_fPitch          = scale * (float)System.Convert.ToDecimal(PitchGrp.Captures[0].ToString());
          }
        raise_OnHeadingPitchRollUpdate(m_fHeading, m_fPitch, m_fRoll);
      }
      catch (Exception x)
      {
        System.Diagnostics.Debug.WriteLine(x.ToString());
      }

    }

   /// <summary>
   /// Decodes the PHTRO telegram
   /// </summary>
   /// <param name="Msg">The message to decode</param>
   private void DecodeTelegramPHTRO(ref byte[] Msg)
   {
	 Encoding AsciiEncoding = null;
	 string strText = null;
     string strRegex = null;
     Regex r = null;
	 Match m = null;
     Group PitchGrp = null;
     Group RollGrp = null;
     Group PitchGrpSign = null;
     Group RollGrpSign = null;
     float vPitch, vRoll;
     bool bPitchP;
     bool bRollN;

	try{

        bPitchP = false;
        bRollN = false;

	    AsciiEncoding = Encoding.ASCII;
	    strText = AsciiEncoding.GetString(Msg);

        // Pitch is followed by M or P, and roll is followed by B or T. For example,
        // "$PHTRO,2.5,P,1.0,B" gives pitch -2.5 and roll -1.0, and a value that is already
        // negative with P or B becomes positive.
        strRegex = @"^\$PHTRO,([-]?[0-9]+\.[0-9]+),([MP]),([-]?[0-9]+\.[0-9]+),([BT])";

        r = new Regex(strRegex, RegexOptions.Singleline);
        m = r.Match(strText);

        if (m.Success && m.Groups.Count == 5)
        {
          PitchGrp      = m.Groups[1];
          PitchGrpSign  = m.Groups[2];
          bPitchP = (PitchGrpSign.Captures[0].ToString() == "P") ? true : false;
          RollGrp       = m.Groups[3];
          RollGrpSign   = m.Groups[4];
          bRollN = (RollGrpSign.Captures[0].ToString() == "B") ? true : false;

          vPitch     = (float)System.Convert.ToDecimal(PitchGrp.Captures[0].ToString(), CultureInfo.InvariantCulture);
          vPitch     = (bPitchP) ? (float)(vPitch*-1.0) : vPitch;

          vRoll     = (float)System.Convert.ToDecimal(RollGrp.Captures[0].ToString(), CultureInfo.InvariantCulture);
          vRoll     = (bRollN) ? (float)(vRoll*-1.0) : vRoll;

          // Both fields are stored only after both values have parsed, so a parse exception leaves
          // pitch and roll unchanged.
          m_fPitch = vPitch;
          m_fRoll = vRoll;
	    }
		raise_OnHeadingPitchRollUpdate(m_fHeading, m_fPitch, m_fRoll);
	  }
      catch (Exception x)
      {
       System.Diagnostics.Debug.WriteLine(x.ToString());
      }
    }

   /// <summary>
   /// Decodes the PRDID telegram
   /// </summary>
   /// <param name="Msg">The message to decode</param>
   private void DecodeTelegramPRDID(ref byte[] Msg)
   {
	 Encoding AsciiEncoding = null;
	 string strText = null;
     string strRegex = null;
     Regex r = null;
	 Match m = null;
	 Group PitchGrp = null;
     Group RollGrp = null;
     Group HeadingGrp = null;

	try{
	    AsciiEncoding = Encoding.ASCII;
	    strText = AsciiEncoding.GetString(Msg);
        // The field order is pitch, roll, then heading, and only pitch and roll may carry a minus
        // sign.
        strRegex = @"^\$PRDID,([-]?[0-9]+\.[0-9]+),([-]?[0-9]+\.[0-9]+),([0-9]+\.[0-9]+)";
        r = new Regex(strRegex, RegexOptions.Singleline);
        m = r.Match(strText);
        if (m.Success && m.Groups.Count == 4)
        {
          PitchGrp      = m.Groups[1];
          // Fields are assigned one at a time. If a later parse throws, the earlier fields are
          // already updated and no event is raised.
          m_fPitch     = (float)System.Convert.ToDecimal(PitchGrp.Captures[0].ToString(), CultureInfo.InvariantCulture);

          RollGrp       = m.Groups[2];
          m_fRoll     = (float)System.Convert.ToDecimal(RollGrp.Captures[0].ToString(), CultureInfo.InvariantCulture);

          HeadingGrp     = m.Groups[3];
          m_fHeading     = (float)System.Convert.ToDecimal(HeadingGrp.Captures[0].ToString(), CultureInfo.InvariantCulture);
	    }
		 raise_OnHeadingPitchRollUpdate(m_fHeading, m_fPitch, m_fRoll);
	   }
      catch (Exception x)
      {
       System.Diagnostics.Debug.WriteLine(x.ToString());
      }
    }

/// <summary>
 /// Decodes the EM1000 telegram
 /// </summary>
 /// <param name="Msg">The message to decode</param>
private void DecodeTelegramEM1000(ref byte[] Msg)
{
   float scale;

   scale = 0.01f;

  try{

   	 // Only 10-byte messages are decoded, and any other length is ignored without an event. Roll
   	 // is in bytes 2–3, pitch in bytes 4–5 and heading in bytes 8–9, each low byte first, and
   	 // bytes 0, 1, 6 and 7 are not read.
   	 if (Msg.Length == 10){
       // Degrees  !!!!!without knowing sign of data
	   m_fRoll     = scale * GetShort(Msg[2],Msg[3]);
       // For example, pitch bytes 0x18,0xFC give -1000, which is -10.00. Heading bytes 0x28,0x23
       // give 9000 unsigned, which is 90.00.
       m_fPitch     = scale * GetShort(Msg[4],Msg[5]);
	   m_fHeading     = scale * GetUShort(Msg[8],Msg[9]);

		raise_OnHeadingPitchRollUpdate(m_fHeading, m_fPitch, m_fRoll);
       }
   }
    catch (Exception x)
    {
     System.Diagnostics.Debug.WriteLine(x.ToString());
    }

}


/// <summary>
/// Get short
/// </summary>
/// <param name="b1">Low byte</param>
/// <param name="b2">High byte</param>
/// <returns>The signed 16-bit value</returns>
   private short GetShort( byte  b1, byte  b2)
   {
      // Casting to short wraps the shifted high byte, so b2 of 0x80 or more gives a negative
      // result. For example, with b2=0xFC, 64512 wraps to -1024, and adding b1=0x18 gives -1000.
      short ret;
      ret = b2;
      ret = (short) (ret << 8);
      ret = (short) (ret + b1);
      return(ret);
   }

/// <summary>
/// Get unsigned short
/// </summary>
/// <param name="b1">Low byte</param>
/// <param name="b2">High byte</param>
/// <returns>The unsigned 16-bit value</returns>
private ushort GetUShort(byte b1, byte b2)
   {
      // The result covers 0 to 65535 and never goes negative, which suits heading.
      ushort ret;
      ret = b2;
      ret = (ushort) (ret << 8);
      ret = (ushort) (ret + b1);
      return(ret);
   }


#endregion

#region Event definition for Heading Pitch and Roll


    //This procedure implements the HeadingPitchRollUpdate event
    public event HeadingPitchRollUpdate OnHeadingPitchRollUpdate {
		// Synchronized locks the instance, so concurrent add and remove calls cannot lose each
		// other's changes. Combine with a null first argument returns the new handler itself.
		[MethodImpl(MethodImplOptions.Synchronized)] add {
			m_HeadingPitchRollUpdate = (HeadingPitchRollUpdate) Delegate.Combine(m_HeadingPitchRollUpdate, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)] remove {
			m_HeadingPitchRollUpdate = (HeadingPitchRollUpdate) Delegate.Remove(m_HeadingPitchRollUpdate, value);
		}
	}
    //This procedure raises the HeadingPitchRollUpdate event
    [SpecialName]
	protected void raise_OnHeadingPitchRollUpdate(float value0, float value1, float value2) {
		// Copying to a local first means a concurrent unsubscribe that sets the field to null
		// cannot cause a null call between the check and the invoke.
		HeadingPitchRollUpdate e = null;
		e = m_HeadingPitchRollUpdate;
		if (e != null) {
			// Subscribers run synchronously on the thread that called the decoder, before the
			// decoder returns.
			e.Invoke(value0, value1, value2);
		}
	}


    #endregion
	#region Module destructor


	/// <summary>
	/// Handlers are detached from the source only when disposing is true. A false argument does
	/// nothing.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
		if (disposing) {
			Cleanup();
		}
	}


	/// <summary>
	/// Calls Dispose(true) to detach the handlers. After this, telegrams from the source no longer
	/// reach the decoders, so no further update events are raised.
	/// </summary>
	public void Dispose() {
		Dispose(true);
		GC.SuppressFinalize(this);
	}


	#endregion
}
