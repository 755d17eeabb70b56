/*
 * Watches a smart card reader on a timer and reports the card's state over a message hub. Run
 * schedules a periodic job that goes through VerifierCardWrapper to VerifyInsertedCard, and
 * IsCardOk lets callers ask for an up-to-date answer that may trigger the same check.
 * VerifyInsertedCard reads the card through ReadCard and GetCachedCard, which keep one card object
 * and switch between the two card types when no id can be read, and then publishes missing,
 * inserted or changed messages. The threads share the last status, the atomic LastCheck timestamp
 * and two Interlocked flags, each flag letting only one caller into its method at a time. A quit
 * message or Dispose cancels the linked token that every loop checks.
 */
using System;
using Pelneto.CezihSupport;
using Pelneto.Exceptions;
using Pelneto.Extensions;
using Pelneto.InternalMessages;
using Pelneto.Log;
using Pelneto.Tpl;
using Pelneto.Util;
using Easy.MessageHub;
using System.Threading;
using Pelneto.AkdSHCard;
using Pelneto.Config;
using Pelneto.OldCezihCard;
using CezihCard = Pelneto.OldCezihCard.CezihCard;

namespace SyreLia.Infrastructure
{
  public class SmartCardVerifier : ISmartCardVerifier, IDisposable
  {
    /// <summary>
    /// ReadCard makes at most this many attempts: the first reuses the cached card, and the second
    /// forces a new card object.
    /// </summary>
    private const int MaxCachedRetries = 2;
    private SmartCardStatus _lastStatus;
    private long _lastCheck;
    private bool _disposed;
    private readonly TimeSpan _checkInterval;
    private readonly CancellationToken _ct;
    private readonly ILogger _logger;
    /// <summary>
    /// The two door flags hold 0 when free and 1 while a caller is inside the guarded method.
    /// </summary>
    private int _verifierJobDoor;
    private int _verifyInsertedCardDoor;
    private readonly TimeSpan _verifyCardTimeSpan;
    /// <summary>
    /// IsCardOk decrements this in place, so the 300 waits of 10 ms are shared by every call over
    /// the object's life.
    /// </summary>
    private int _verifyCardMaxWaitLoops;
    private readonly IMessageHub _messageHub;
    private Guid _quitSubscription;
    private Guid _cardOkSubscription;
    private ISmartCard _cachedSmartCard;
    private readonly CancellationTokenSource _internalTokenSource;
    public string CardId { get; private set; }
    public string CardMbo { get; private set; }
    public string CardName { get; private set; }
    public string CardSurName { get; private set; }
    public SmartCardType SmartCardType { get; private set; }


    #region Threading

    // http://stackoverflow.com/questions/2022518/period-of-time-since-last-event-in-stopwatch
    // http://codereview.stackexchange.com/questions/15965/atomic-timestamp
    private DateTimeOffset LastCheck
    {
      // ReSharper disable once UnusedMember.Local
      get { return new DateTimeOffset( Interlocked.Read( ref _lastCheck ), TimeSpan.FromSeconds( 0 ) ); }
      // Only the ticks are stored, and the getter rebuilds the value with a zero offset, so values
      // are read back as UTC; the values set here come from DateTimeOffset.UtcNow, apart from the
      // CardOk timestamp.
      set { Interlocked.Exchange( ref _lastCheck, value.Ticks ); }
    }

    #endregion

    public SmartCardVerifier( TimeSpan checkInterval, IMessageHub messageHub, ILogger logger, CancellationToken ct )
    {
      Preconditions.CheckNotNull(messageHub, nameof( messageHub ));
      _messageHub = messageHub;
      _checkInterval = checkInterval;
      _logger = logger;
      SmartCardType = SmartCardType.Smartcard;
      _internalTokenSource = new CancellationTokenSource();
      // The linked token is cancelled when either the caller's token or the internal source is
      // cancelled, the latter by a quit message or Dispose.
      _ct = CancellationTokenSource.CreateLinkedTokenSource( ct, _internalTokenSource.Token ).Token;
      _lastStatus = SmartCardStatus.Unknown;
      _verifyCardTimeSpan = TimeSpan.FromMilliseconds( 10 );
      var msTotal = Math.Max( _checkInterval.TotalMilliseconds, 10 );
      // Dating the last check one interval back makes the first periodic tick and the first
      // IsCardOk do a real read; with a 5 s interval, LastCheck is now minus 5 s, so LastCheck
      // plus the interval is not later than now.
      LastCheck = DateTimeOffset.UtcNow - TimeSpan.FromMilliseconds( msTotal );
      _verifyCardMaxWaitLoops = 300;
      _quitSubscription = _messageHub.Subscribe<QuitRequestMessage>( m => StopSmartCardVerifier() );
      _cardOkSubscription = _messageHub.Subscribe<CardOk>( CardOkHandler );
    }

    private void StopSmartCardVerifier()
    {
      _internalTokenSource.Cancel();
      _logger.LogInfo("StopSmartCardVerifier");
    }

    private void CardOkHandler( CardOk cardOk )
    {
      // A CardOk from elsewhere counts as a check and delays the next periodic read; the timestamp
      // only ever moves forward.
      if( cardOk.CardTested > LastCheck )
      {
        LastCheck = cardOk.CardTested;
      }
    }

    private ISmartCard GetCard( SmartCardType smartCardType, string reader = null )
    {
      // The Smartcard type uses the AkdSHCard implementation, and any other type uses the
      // OldCezihCard one through the alias.
      ISmartCard card =
        smartCardType == SmartCardType.Smartcard ? new Pelneto.AkdSHCard.CezihCard(_logger, _ct, reader):
        (ISmartCard)new CezihCard(_logger, _ct, reader);

      return card;
    }

    private ISmartCard GetCachedCard( bool createNew = false )
    {
      if( !createNew && null != this._cachedSmartCard )
      {
        return this._cachedSmartCard;
      }

      // This is taken before disposal, so type probing happens only when nothing was cached; a
      // forced recreation keeps the current type without probing.
      var fresh = null == _cachedSmartCard;
      _cachedSmartCard?.GuardedDispose();
      // An Unknown type, left after a failed probe, restarts probing with Smartcard.
      if (this.SmartCardType == SmartCardType.Unknown)
      {
        this.SmartCardType = SmartCardType.Smartcard;
      }
      this._cachedSmartCard = this.GetCard(this.SmartCardType);
      if( fresh )
      {
        var cardCardId = string.Empty;
        try
        {
          cardCardId = this._cachedSmartCard.CardId;
        }
        catch( SmartCardException )
        {
          _logger.LogDebug2($"{ nameof( this.GetCachedCard ) } za {this.SmartCardType} nisam dobio cardId");
        }
        if( string.IsNullOrWhiteSpace(cardCardId) )
        {
          _cachedSmartCard?.GuardedDispose();
          // For example, if Smartcard gives no id, Usbtoken is tried next, and the reverse.
          this.SmartCardType = this.SmartCardType == SmartCardType.Smartcard ? SmartCardType.Usbtoken : SmartCardType.Smartcard;
          this._cachedSmartCard = this.GetCard(this.SmartCardType);
          try
          {
            cardCardId = this._cachedSmartCard.CardId;
          }
          catch( SmartCardException )
          {
            _logger.LogDebug2($"{ nameof( this.GetCachedCard ) } za {this.SmartCardType} nisam dobio cardId");
          }
          // When both types fail, the type is reset to Unknown and null is returned, so the next
          // call probes again from scratch.
          if( string.IsNullOrWhiteSpace( cardCardId ) )
          {
            _cachedSmartCard?.GuardedDispose();
            this._cachedSmartCard = null;
            this.SmartCardType = SmartCardType.Unknown;
            return null;
          }
        }
      }
      return this._cachedSmartCard;
    }

    private string ReadCard( string prevCardId )
    {
      const string fn = nameof( SmartCardVerifier ) + "." + nameof( ReadCard );

      ISmartCard card = null;
      var cardId = string.Empty;
      // Only a SmartCardException uses up an attempt, while a success or a null card ends the
      // loop. Trace: an exception on the cached card leaves 1, the retry rebuilds the card, and a
      // second exception leaves 0 with cardId empty. The inner exception is logged only on that
      // last failure.
      for( var attemptsRest = MaxCachedRetries; attemptsRest > 0; )
      {
        if( this._ct.IsCancellationRequested ) return string.Empty;
        try
        {
          card = this.GetCachedCard( attemptsRest < 2 );
          if( null == card ) break;
          cardId = card.CardId;
        }
        catch( SmartCardException ex )
        {
          --attemptsRest;
          _logger.LogDebug2($"{ fn } { nameof( attemptsRest ) }={ attemptsRest }"  );
          if( attemptsRest < 1 && ex.InnerException != null )
          {
            var inner = ex.InnerException;
            this._logger.LogException( fn + " " + inner.Message, inner );              
          }
          continue;
        }
        break;
      }
      
      // An empty id clears the holder fields but leaves CardId, which VerifyInsertedCard uses to
      // report the change.
      if( string.IsNullOrWhiteSpace( cardId ) )
      {
        this.CardName = this.CardSurName = this.CardMbo = string.Empty;
        return cardId;
      }
      // Each field is re-read on a new card or when it is still empty, each under its own try, so
      // one failed read keeps that field's previous value without blocking the others.
      var isNewCard = prevCardId != cardId;
      if( isNewCard || string.IsNullOrWhiteSpace( this.CardMbo ) )
      {
        try
        {
          this.CardMbo = card.UserId;
        }
        catch( SmartCardException ex )
        {
          this._logger.LogException( fn + " ne mogu procitati UserId", ex );
        }
      }
      if( isNewCard || string.IsNullOrWhiteSpace( this.CardName ) )
      {
        try
        {
          this.CardName = card.UserName;
        }
        catch( SmartCardException ex )
        {
          this._logger.LogException( fn + " ne mogu procitati UserName", ex );
        }
      }
      if( isNewCard || string.IsNullOrWhiteSpace( this.CardSurName ) )
      {
        try
        {
          this.CardSurName = card.UserSurName;
        }
        catch( SmartCardException ex )
        {
          this._logger.LogException( fn + " ne mogu procitati UserSurName", ex );
        }
      }

      return cardId;
    }

    private SmartCardStatus VerifyInsertedCard()
    {
      if( _ct.IsCancellationRequested ) return SmartCardStatus.Unknown;
      // Exchange returns the old flag, so 0 means this caller took the door; concurrent callers
      // get Checking at once.
      if( Interlocked.Exchange( ref _verifyInsertedCardDoor, 1 ) == 0 )
      {
        try
        {
          const string fn = nameof( SmartCardVerifier ) + "." + nameof( VerifyInsertedCard );
          var readerCardId = ReadCard( CardId );

          if( _ct.IsCancellationRequested )
          {
            return SmartCardStatus.Unknown;
          }
          LastCheck = DateTimeOffset.UtcNow;
          if( string.IsNullOrWhiteSpace( readerCardId ) )
          {
            // SmartCardProblem is published only on the transition into Missing, while
            // SmartCardMissing goes out on every missing check.
            if( _lastStatus != SmartCardStatus.Missing )
            {
              _logger.LogError( fn + " Smartcard nedostupan." );
              _messageHub.Publish( new SmartCardProblem( CardId ) );
            }
            _messageHub.Publish( new SmartCardMissing() );
            _lastStatus = SmartCardStatus.Missing;
            return _lastStatus;
          }
          // After a Missing status any card read counts as inserted and CardId is set here, so the
          // test below sees no change even if a different card came back.
          if( string.IsNullOrWhiteSpace( CardId ) || _lastStatus == SmartCardStatus.Missing )
          {
            CardId = readerCardId;
            _logger.LogInfo( fn + " Working with smartcard: " + readerCardId );
            _messageHub.Publish( new SmartCardChangeTest( readerCardId ) );
            _messageHub.Publish( new SmartCardInserted( readerCardId ) );
          }
          // SmartCardChanged fires only when the card was swapped between two successful checks.
          if( CardId != readerCardId )
          {
            var message = new SmartCardChanged( CardId, readerCardId );
            _logger.LogWarning( fn + " Smartcard promijenjen. Original: " + CardId + ". Sada: " + readerCardId );
            CardId = readerCardId;
            _messageHub.Publish( message );
          }
          LastCheck = DateTimeOffset.UtcNow;
          _lastStatus = SmartCardStatus.OK;
          return _lastStatus;
        }
        finally
        {
          // Releasing in finally keeps the door usable after an exception from ReadCard or a
          // publish.
          Interlocked.Exchange( ref _verifyInsertedCardDoor, 0 );
        }
      }
      return SmartCardStatus.Checking;
    }

    public void Run()
    {
      // The interval is truncated to whole milliseconds. Exceptions from a tick are caught here
      // and logged only at debug level.
      PeriodicTaskFactory.Start( ()
          =>
          {
            if( _ct.IsCancellationRequested ) return;
            try
            {
              VerifierCardWrapper();
            }
            catch( Exception ex )
            {
              this._logger.LogDebug2( "VerifierCardWrapper " + ex.Message + "."  );
            }
          },
        (int)_checkInterval.TotalMilliseconds, cancelToken: _ct );
    }

    public bool IsCardOk()
    {
      // A result from within the last 10 ms is reused without reading the card.
      if( LastCheck + _verifyCardTimeSpan > DateTimeOffset.UtcNow )
      {
        return _lastStatus == SmartCardStatus.OK;
      }
      if( _ct.IsCancellationRequested ) return false;
      var status = VerifyInsertedCard();
      // Checking means another thread holds the door. Waiting happens only while no check has ever
      // completed (status Unknown); otherwise the previous status is returned at once.
      if( SmartCardStatus.Checking == status )
      {
        while ( !_ct.IsCancellationRequested && SmartCardStatus.Unknown == _lastStatus && _verifyCardMaxWaitLoops-- > 0 )
        {
          Thread.Sleep( _verifyCardTimeSpan );
        }
      }
      if( _ct.IsCancellationRequested ) return false;
      return _lastStatus == SmartCardStatus.OK;
    }

    private void VerifierCardWrapper()
    {
      if( Interlocked.Exchange( ref _verifierJobDoor, 1 ) == 0 )
      {
        try
        {
          // Any recent check, whether from IsCardOk, a CardOk message or an earlier tick, makes
          // this tick skip the read.
          if( LastCheck + _checkInterval > DateTimeOffset.UtcNow ) return;
          DefaultConfigSimple.SetDefaultCurrentThreadName( "SmartCardVerifier" );
          VerifyInsertedCard();
        }
        catch( OperationCanceledException )
        {
          // otkazivanje se ne logira
        }
        catch( Exception ex )
        {
          const string fn = nameof( SmartCardVerifier ) + "." + nameof( VerifierCardWrapper );
          ExceptionHelper.SaveException( ex, _logger, fn );
        }
        finally
        {
          Interlocked.Exchange( ref _verifierJobDoor, 0 );
        }
      }
    }

    public void Dispose()
    {
      Dispose( true );
      GC.SuppressFinalize( this );
    }

    protected virtual void Dispose( bool disposing )
    {
      // The flag makes repeated Dispose calls do nothing.
      if( _disposed ) return;
      this._logger.LogDebug2( $"{ nameof( SmartCardVerifier ) }.{ nameof( this.Dispose ) } started." );
      _messageHub.Unsubscribe( _cardOkSubscription );
      _messageHub.Unsubscribe( _quitSubscription );
      // Cancellation comes before the card is disposed and before the token source that feeds the
      // linked token is disposed.
      StopSmartCardVerifier();
      this._cachedSmartCard?.GuardedDispose();
      this._cachedSmartCard = null;
      _internalTokenSource.GuardedDispose();
      _disposed = true;
      this._logger.LogInfo( $"{ nameof( SmartCardVerifier ) }.{ nameof( this.Dispose )} finished." );
    }

    /// <summary>
    /// Checking is only returned to callers and is never stored in _lastStatus.
    /// </summary>
    private enum SmartCardStatus
    {
      Unknown,
      OK,
      Missing,
      Checking,
    }
  }
}
