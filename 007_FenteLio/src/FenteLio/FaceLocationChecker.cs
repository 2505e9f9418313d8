/*
 * Decides whether a detected face is usable by checking the face count, position, width and eye
 * confidence. Every check runs even after an earlier one fails, so condition can carry several
 * flag bits at once. The overall pass or fail is also kept in LastResult.
 */
using DorreTec;
namespace FenteLio
{
	public class FaceLocationChecker
	{
		const int MARGIN_PIXEL = 30;
		const int MIN_ACCEPTABLE_WIDTH = 90;
		public const int FACE_TOO_SMALL = 1;
		public const int FACE_NOT_IN_THE_FRAME = 2;
		public const int FACE_CANNOT_DETECT = 4;
		public const int EYES_CANNOT_DETECT = 8;

		bool m_LastResult;
		public bool LastResult
		{
			get{ return m_LastResult; }
			set{ m_LastResult = value; }
		}

		public bool IsAcceptable(int x, int y, int width, int height, int faceCount, float eyesConfidence, ref int condition)
		{
			bool retvalue = true;
			condition = 0;
            if (faceCount == 0)
			{
				condition |= FACE_CANNOT_DETECT;
				retvalue = false;
			}
			// x must lie in 30..410 and y in 10..310. For example, x=25 with width 80 sets
			// FACE_NOT_IN_THE_FRAME (2) and FACE_TOO_SMALL (1), so condition becomes 3.
			if (x < MARGIN_PIXEL || y < 10 || x > 410 || y > 310)
			{
				condition |= FACE_NOT_IN_THE_FRAME;
				retvalue = false;
			}
			// The comparison is "<=", so a width of exactly 90 still counts as too small.
			if (width <= MIN_ACCEPTABLE_WIDTH)
			{
				condition |= FACE_TOO_SMALL;
				retvalue = false;
			}

			
			if ( !FaceEngine.IsPassEyesConfidence(eyesConfidence) )
			{
				condition|=EYES_CANNOT_DETECT;
				retvalue = false;
			}

			if (retvalue)
				m_LastResult = true;
			else
				m_LastResult = false;
			
			return retvalue;
		}
	}
}
