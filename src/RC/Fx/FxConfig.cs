/*
 * Groups effect types with the bubble effects each may show, as a static lookup from EffectType to
 * a list of EffectsBooble values.
 */
using System.Collections.Generic;

namespace RC.Fx
{
    public class FxConfig
    {
        /// <summary>
        /// Values are implicit and run 0 to 3 in declaration order, so reordering members changes
        /// their numbers.
        /// </summary>
        public enum EffectType
        {
            HeadKick = 0,
            GapConnection,
            BrokePart,
            Bomb,
        };

        /// <summary>
        /// Each member has an explicit value that doesn't follow declaration order, so adding or
        /// reordering members leaves existing numbers unchanged.
        /// </summary>
        public enum EffectsBooble
        {
            Smash = 44,
            Slap = 157,
            Bam = 45,
            Crack = 156,
            Bang = 48,
            Crunch = 47,
            Splonk = 158,
            Boom = 473,
        };

        /// <summary>
        /// All four EffectType members have an entry, so indexing by any of them succeeds; Bam is
        /// listed under both HeadKick and Bomb, and readonly fixes only the dictionary reference,
        /// not its contents.
        /// </summary>
        public static readonly Dictionary<EffectType, List<EffectsBooble>> VisualEffect = new Dictionary<EffectType, List<EffectsBooble>>()
        {
            { 
                EffectType.HeadKick, //headKick
                new List<EffectsBooble>()
                {
                    EffectsBooble.Smash, 
                    EffectsBooble.Slap, 
                    EffectsBooble.Bam,
                } 
            },
            {
                EffectType.GapConnection, //brokeConnection
                new List<EffectsBooble>()
                {
                    EffectsBooble.Crack,
                    EffectsBooble.Crunch,
                    EffectsBooble.Splonk,
                }
            },
            {
                EffectType.BrokePart, //brokePart
                new List<EffectsBooble>()
                { 
                    EffectsBooble.Bang
                }
            },
            {
                EffectType.Bomb, // Explosion/Bomb
                new List<EffectsBooble>()
                {
                    EffectsBooble.Bam,
                    EffectsBooble.Boom
                }
            },
        };
    }
}
