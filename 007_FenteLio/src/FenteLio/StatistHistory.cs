namespace FenteLio
{
	/// <summary>
	/// The last size results of face detection. It passes while the share of successes among
	/// them is at least rate; it starts filled with initial.
	/// </summary>
	public class StatistHistory
	{
		private bool[] m_Records;
		private int m_Next;
		private double m_Rate;

		public StatistHistory(int size, double rate, bool initial)
		{
			m_Records = new bool[size];
			for (int i = 0; i < size; i++)
				m_Records[i] = initial;
			m_Rate = rate;
		}

		public void Record(bool result)
		{
			m_Records[m_Next] = result;
			m_Next = (m_Next + 1) % m_Records.Length;
		}

		public bool IsPass()
		{
			int passed = 0;
			foreach (bool record in m_Records)
				if (record)
					passed++;
			return passed >= m_Rate * m_Records.Length;
		}
	}
}
