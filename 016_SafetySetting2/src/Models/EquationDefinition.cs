/*
 * Holds three doubles, A, B and C, that are set only by the constructor because their setters are
 * private. The shared Empty instance has all three at zero.
 */
namespace SafetySetting2.Models
{
	public class EquationDefinition
	{
		public static readonly EquationDefinition Empty;

		private double mNoiseAmplitude;

		private double mSensorResponse;

		private double mMeasSpeed;

		public double A
		{
			get
			{
				return mNoiseAmplitude;
			}
			private set
			{
				mNoiseAmplitude = value;
			}
		}

		public double B
		{
			get
			{
				return mSensorResponse;
			}
			private set
			{
				mSensorResponse = value;
			}
		}

		public double C
		{
			get
			{
				return mMeasSpeed;
			}
			private set
			{
				mMeasSpeed = value;
			}
		}

		static EquationDefinition()
		{
			Empty = new EquationDefinition(0.0, 0.0, 0.0);
		}

		public EquationDefinition(double a, double b, double c)
		{
			A = a;
			B = b;
			C = c;
		}
	}
}
