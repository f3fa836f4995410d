using System;
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Class that provides an implementation of an enumerator for the iteration manager.
	/// </summary>
	internal class IterationManagerEnumerator : IEnumerator
	{
		/// <summary>
		/// Holds the manager that we are iterating through.
		/// </summary>
		IterationManager m_Manager;

		/// <summary>
		/// Holds the percentage complete.
		/// </summary>
		private double m_PercentCurrent;
		/// <summary>
		/// Rounded gap between the target step and the step reached when the pass started.
		/// </summary>
		private double m_PositionDiffRounded;
		/// <summary>
		/// Counts steps taken in this pass so MoveNext stops once the step position has caught up.
		/// </summary>
		private double m_AmountMoved = 0;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="IterationManagerEnumerator"/> class.
		/// </summary>
		/// <param name="manager">The i manager.</param>
		public IterationManagerEnumerator(IterationManager manager)
		{
			m_Manager = manager;
		}


		/// <summary>
		/// Sets the enumerator to its initial position, which is before the first element in the collection.
		/// </summary>
		public void Reset()
		{
			m_AmountMoved = 0;
			m_PercentCurrent = 0;
			m_PositionDiffRounded = 0;
		}

		/// <summary>
		/// Gets the current element in the collection.
		/// </summary>
		public object Current
		{
			get
			{
				return m_PercentCurrent;
			}
		}

		/// <summary>
		/// Advances the enumerator to the next element of the collection.
		/// </summary>
		/// <returns>
		/// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
		/// </returns>
		public bool MoveNext()
		{
			//If we are beyond the step count then we are done.
			if(m_Manager.StepCurrent > m_Manager.StepCount)
			{
				return false;
			}
			//Get the percent complete, and the gap once at the start of the pass, since each
			//step moves StepCurrent
			if(m_AmountMoved == 0)
			{
				m_PercentCurrent = m_Manager.IterationCurrent / m_Manager.IterationCount * m_Manager.StepCount;
				m_PositionDiffRounded = Math.Round(m_PercentCurrent - m_Manager.StepCurrent);
			}

			// Steps one at a time until it has caught up with the gap, so a foreach over the
			// manager yields once per step that is due.
			if(m_AmountMoved <= m_PositionDiffRounded)
			{
				m_AmountMoved++;
				m_Manager.StepCurrent++;
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Class that coordinates transmission of information to the splash form
	/// through the status message class.
	/// </summary>
	public class IterationManager : IEnumerable
	{
		private double m_IterationCount;
		private double m_IterationCurrent;
		private double m_StepCount = 100;
		/// <summary>
		/// Starts at 1, so MoveNext stops once it reaches StepCount + 1.
		/// </summary>
		private double m_StepCurrent = 1;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="IterationManager"/> class.
		/// </summary>
		/// <param name="iterationCount">The iteration count.</param>
		/// <param name="stepCount">The step count.</param>
		public IterationManager(double iterationCount, double stepCount)
		{
			this.m_IterationCount = iterationCount;
			this.m_StepCount = stepCount;
		}

		/// <summary>
		/// Gets or sets the iteration count.
		/// </summary>
		/// <value>The iteration count.</value>
		public double IterationCount
		{
			get
			{
				return this.m_IterationCount;
			}
			set
			{
				this.m_IterationCount = value;
			}
		}

		/// <summary>
		/// Gets or sets the iteration current.
		/// </summary>
		/// <value>The iteration current.</value>
		public double IterationCurrent
		{
			get
			{
				return this.m_IterationCurrent;
			}
			set
			{
				this.m_IterationCurrent = value;
			}
		}

		/// <summary>
		/// Gets or sets the step count.
		/// </summary>
		/// <value>The step count.</value>
		public double StepCount
		{
			get
			{
				return this.m_StepCount;
			}
			set
			{
				this.m_StepCount = value;
			}
		}

		/// <summary>
		/// Gets or sets the step current.
		/// </summary>
		/// <value>The step current.</value>
		public double StepCurrent
		{
			get
			{
				return this.m_StepCurrent;
			}
			set
			{
				this.m_StepCurrent = value;
			}
		}

		/// <summary>
		/// Increment the iteration current only if we are below the max.
		/// </summary>
		public void IncrementIterationCurrent()
		{
			// Caps at IterationCount so the percentage never passes the step count.
			if(this.m_IterationCurrent < this.m_IterationCount)
			{
				this.m_IterationCurrent++;
			}
		}

		/// <summary>
		/// Returns an enumerator that can iterate through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"></see> that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator GetEnumerator()
		{
			// Each call returns a new enumerator with its own moved count, while StepCurrent is
			// shared through the manager.
			return new IterationManagerEnumerator(this);
		}
	}
}
