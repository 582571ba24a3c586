/*
 * Plays an action's viewer coroutine one step per frame and decides when its handler runs. Each
 * time the viewer yields true, the handler runs at that step. If no true is ever yielded, or there
 * is no viewer, the handler runs once after playback.
 */
using System;
using System.Collections;
using SyleRel.AspectContainer;

namespace PRIRORIO.Battle
{
    /// <summary>
    /// 动作阶段
    /// </summary>
    public class Phase
    {
        /// <summary>
        /// 动作所有者
        /// </summary>
        public readonly GameAction owner;

        /// <summary>
        /// 响应处理方法
        /// </summary>
        public readonly Action<IContainer> handler;

        /// <summary>
        /// 动作视图方法
        /// </summary>
        public Func<IContainer, GameAction, IEnumerator> viewer;

        public Phase(GameAction owner)
        {
            this.owner = owner;
        }

        public Phase(GameAction owner, Action<IContainer> handler)
        {
            this.owner = owner;
            this.handler = handler;
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="game"></param>
        /// <returns></returns>
        public IEnumerator Flow(IContainer game)
        {
            bool hitKeyFrame = false;

            if (viewer != null)
            {
                IEnumerator sequence = viewer(game, owner);

                while (sequence.MoveNext())
                {
                    if (handler != null)
                    {
                        // For example, a viewer yielding null, true, null runs the handler at the
                        // second step and not again at the end.
                        bool gotKeyframe = sequence.Current is bool ? (bool)sequence.Current : false;

                        if (gotKeyframe)
                        {
                            hitKeyFrame = true;
                            handler(game);
                        }
                    }

                    yield return null;
                }
            }

            if (!hitKeyFrame && handler != null)
            {
                handler(game);
            }
        }
    }
}
