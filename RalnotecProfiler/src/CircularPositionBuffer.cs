namespace Ralnotec.Profiler
{
    /// <summary>
    /// Fixed-size window of the most recent position/displacement pairs, kept oldest at index 0 and
    /// newest at Count-1.
    /// </summary>
    public class CircularPositionBuffer
    {
        double [] positions;
        double [] displacements;
        int count;

        /// <summary>
        /// creates a new CircularPositionBuffer with given length
        /// </summary>
        /// <param name="length"></param>
        public CircularPositionBuffer(int length)
        {
            // A length of 0 makes every Add throw IndexOutOfRangeException.
            positions = new double[length];
            displacements = new double[length];
            count = 0;
        }

        /// <summary>
        /// Returns the live internal array, not a copy. Slots from Count onward stay 0 until the
        /// buffer fills.
        /// </summary>
        public double[] Positions
        {
            get
            {
                return positions;
            }
        }

        public double[] Displacements
        {
            get
            {
                return displacements;
            }
        }

        /// <summary>
        /// returns the length of the Positions and Displacements buffers
        /// </summary>
        public int BufferLength
        {
            get { return positions.Length; }
        }

        public int Count
        {
            get { return count; }
        }

        /// <summary>
        /// adds a value to the head of the buffer, moving the whole buffer down by one flushing the tail value 
        /// the 'Count' property is incremented until the buffer is full, after which it remains at the buffer length
        /// </summary>
        /// <param name="position"></param>
        /// <param name="displacement"></param>
      public void Add(double position, double displacement)
        {   
            int end = positions.Length - 1;
          
            // buffer not full yet?
            if (count < this.Positions.Length)
            {             
                this.Positions[count]   = position;
                this.Displacements[count] = displacement;
                count++; // NOT Positions.Count! the buffer may not be full yet !!!!! 
            }     
            else
            {
                // if the buffer is full, push the older values down the list and put the newest value on the top 
                // IE, SHIFT vals[i+1] -> vals[i] (i from 0->end-1)
                for (int i = 0; i < end; i++)
                {                          
                    this.Positions[i]     = this.Positions[i + 1];
                    this.Displacements[i] = this.Displacements[i + 1];
                }        
                // SET vals[end] = newVal...
                this.Positions[end]       = position;
                this.Displacements[end]   = displacement; 
            }
        }

 
    }
}
