using System;
using System.Collections.Generic;

using Pelneto.Util;
using Pelneto.Log;

namespace CezihClient.Cezih
{
    /// <summary>
    /// Decides how long sending stays paused after failures. Every pause is timed from the failure
    /// that started it, using intervals of 1, 2, 4, 7 and 10 minutes by default. The last interval is
    /// repeated once the list runs out.
    /// </summary>
    public class SimpleMessageProcessorController : IMessageProcessorController
    {
        readonly object _syncLock;
        DateTime _firstStopped = DateTime.MinValue;
        bool _senderPausedFlag = false;
        readonly ILogger _logger;
        readonly List<int> _pauseIntervalsInSecs;
        int _currentPos;
        readonly int _maxIndex;

        public bool SenderPaused
        {
            get { return CheckSenderPaused(); }

            set
            {
                if (value)
                {
                    lock (_syncLock)
                    {
                        // The first failure starts the clock. Further failures keep the start
                        // time until the current interval has run out.
                        if (_firstStopped == DateTime.MinValue)
                        {
                            _firstStopped = DateTime.UtcNow;
                            _currentPos = 0;

                            _logger.LogInfo($"{nameof(SimpleMessageProcessorController)} wait start={_firstStopped.HumanIsoDateTimeZulu()} pause={_pauseIntervalsInSecs[_currentPos]}s");
                        }
                        else
                        {
                            _logger.LogInfo($"{nameof(SimpleMessageProcessorController)} wait start={_firstStopped.HumanIsoDateTimeZulu()} pause={_pauseIntervalsInSecs[_currentPos]}s");

                            DateTime tNow = DateTime.UtcNow;
                            TimeSpan tRetry = new TimeSpan(0, 0, _pauseIntervalsInSecs[_currentPos]);
                            DateTime tFutureRetry = _firstStopped + tRetry;
                            // The index moves forward only if the failure comes after the current
                            // interval has run out. For example, a failure 3 minutes after the
                            // first moves the interval from 1 to 2 minutes after that failure.
                            if (tNow > tFutureRetry)
                            {
                                _currentPos++;
                                // Clamped so the index stays on the last interval and never goes
                                // past the end of the list.
                                if (_currentPos > _maxIndex) { _currentPos = _maxIndex; }
                                _firstStopped = tNow;
                            }
                        }

                        _senderPausedFlag = true;
                    }
                }
                else
                {
                    lock (_syncLock)
                    {
                        _firstStopped = DateTime.MinValue;
                        _currentPos = 0;
                        _senderPausedFlag = false;

                        _logger.LogInfo($"{nameof(SimpleMessageProcessorController)} wait stop");
                    }
                }
            }
        }
        /// <summary>
        /// Passing an empty list makes _maxIndex equal to -1. The first pause would then fail when
        /// it indexes the list.
        /// </summary>
        public SimpleMessageProcessorController(ILogger logger = null, List<int> pauseIntervalsInSecs = null)
        {
            _syncLock = new object();

            if (logger == null) { logger = new NullLogger(); }

            _logger = logger;

            if (pauseIntervalsInSecs == null)
            {
                pauseIntervalsInSecs = new List<int>
                {
                   1 * 60,
                   2 * 60,
                   4 * 60,
                   7 * 60,
                   10 * 60,
                };
            }
            _pauseIntervalsInSecs = pauseIntervalsInSecs;

            _maxIndex = _pauseIntervalsInSecs.Count - 1;
            _currentPos = 0;
        }

        /// <summary>
        /// Reports paused only until the start of the current pause plus the current interval. After
        /// that the flag is cleared, and the position is kept, so the next failure moves to a longer
        /// wait.
        /// </summary>
        bool CheckSenderPaused()
        {
            lock (_syncLock)
            {
                if (!_senderPausedFlag)
                { //Ako ne vrijedi pauziranje vrati da nije pauzirano
                    return false;
                }

                DateTime tNow = DateTime.UtcNow;
                TimeSpan tRetry = new TimeSpan(0, 0, _pauseIntervalsInSecs[_currentPos]);
                DateTime tFutureRetry = _firstStopped + tRetry;

                if (tNow < tFutureRetry)
                { //do sljedeceg retrya
                    return true;
                }

                //po isteku pauziranja malko promjeni status, da bude jasnije u logu koji je tocno razlog nastavka rada
                _senderPausedFlag = false;
                _logger.LogInfo("SimpleMessageProcessorController prekida wait stanje (start= " + _firstStopped.HumanIsoDateTimeZulu() + " )");
            }
            return _senderPausedFlag;
        }
    }
}
