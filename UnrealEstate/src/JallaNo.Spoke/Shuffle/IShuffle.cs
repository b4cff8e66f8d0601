/*
 * Declares a named card-shuffling strategy with a ShuffleLevel that reorders a List<Card>, either
 * unseeded or from an integer seed.
 */
using System;
using System.Collections.Generic;
using JallaNo.Spoke.FieldObjects;

namespace JallaNo.Spoke.Shuffle
{
    public interface IShuffle
    {
        String Name
        {
            get;
        }

        ShuffleLevel Level
        {
            get;
        }

        void Shuffle(List<Card> objects);

        void Shuffle(List<Card> objects, int seed);
    }

    public enum ShuffleLevel
    {
        Simple,
        Moderate,
        Complex
    }
}
