using DorreTec;

namespace FenteLio
{
	/// <summary>
	/// Location of the last detected face and its eyes confidence (1 when the engine finds the
	/// eyes, 0 when it does not). faceCount is what FaceDetection returned; with no face every
	/// value stays 0.
	/// </summary>
	public class FaceLocationObject
	{
		public int m_X, m_Y, m_Width, m_Height;
		public float m_EyesConfidence;

		public void GetFaceLocation(int faceCount)
		{
			int leftX, leftY, rightX, rightY;
			if (FaceEngine.GetFaceObject(faceCount - 1, out m_X, out m_Y, out m_Width, out m_Height)
				&& FaceEngine.GetEyesObject(faceCount - 1, out leftX, out leftY, out rightX, out rightY))
				m_EyesConfidence = 1;
		}
	}
}
