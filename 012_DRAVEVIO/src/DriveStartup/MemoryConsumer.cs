/*
 * Allocates chunks of random integers until memory runs low, keeping them in a shared static list
 * so they stay reachable until Release clears it. Consume probes free memory with MemoryFailPoint
 * before each chunk.
 */
using System;
using System.Collections.Generic;
using System.Runtime;

namespace DRAVEVIO.DriveStartup
{
    public class MemoryConsumer
    {
        private static List<MemoryConsumer> consumers = new List<MemoryConsumer>();
        private static System.Random rnd = new System.Random();
        private int[] memory;

        public MemoryConsumer(int mb)
        {
            // Each unit of mb is 102400 ints of 4 bytes, so 5 gives 512000 ints, about 2 MB.
            int size = 102400 * mb;
            memory = new int[size];
            for (int ix=0; ix<size; ix++)
            {
                memory[ix] = rnd.Next();
            }
        }
        
        public static void Consume(int noOfChunks=10000)
        {
            for(int ix = 0; ix<noOfChunks*10;ix++)
            {
                try
                {
                    // The reservation ends with this block, so it only probes whether 5 MB is
                    // free.
                    using var memoryFailPoint = new MemoryFailPoint(5);
                }
                catch (InsufficientMemoryException)
                {
                    try
                    {
                        // If this 1 MB probe passes, the chunk is still added; if it fails, a
                        // message is shown and Consume stops.
                        using var memoryFailPoint = new MemoryFailPoint(1);
                    }
                    catch (InsufficientMemoryException)
                    {
                        System.Windows.Forms.MessageBox.Show(Properties.Resources.EmptyProjectTitle);
                        return;
                    }
                }
                consumers.Add(new MemoryConsumer(5));
            }
        }

        public static void Release()
        {
            // With no list references left, the garbage collector can reclaim the chunks.
            consumers.Clear();
        }
    }
}
