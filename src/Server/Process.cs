/*
 * Wraps server calls to Parse Cloud functions and queries and reports each outcome by broadcasting
 * an event through System.inst instead of returning a value. Each method starts an asynchronous
 * task and returns at once, and its continuation later broadcasts a success event or an error
 * event. The login method chains three steps: the cloud call, a fetch of the user, and then a
 * fetch of the linked player when there is one. The getStageInfo method collects the user's player
 * and the friends' players, then issues queries whose shape depends on the platform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Parse;
using Server.Response;

namespace Server{
  sealed class Process{
    /// <summary>
    /// Sends the version under the "version" key. It broadcasts onCheckVersion only when the
    /// reply's "ret" value equals "ok", and errorVersionCheck in every other case, including a
    /// faulted or cancelled call.
    /// </summary>
    public static void check( int clientVersion )
    {
      const string SERVER_METHOD_NAME = "checkClient";
      IDictionary<string, object> param = new Dictionary<string, object> ();
      param.Add("version", clientVersion);
    
      ParseCloud.CallFunctionAsync<Dictionary<string, object>>(SERVER_METHOD_NAME, param).ContinueWith(t => {
        if (t.IsFaulted || t.IsCanceled)
        {
            System.inst.broadcast(Event.errorVersionCheck);
        }else{
          var result = t.Result;
      
          if( string.Compare(result["ret"].ToString(), "ok") == 0 ){
            System.inst.broadcast(Event.onCheckVersion);
          }else{
            System.inst.broadcast(Event.errorVersionCheck);
          }
        }
      });  
    }
    /// <summary>
    /// The cloud call takes no parameters, so the server identifies the caller by its session.
    /// </summary>
    public static void login(User user) {
      const string SERVER_METHOD_NAME = "login";
      
      ParseCloud.CallFunctionAsync<Dictionary<string, object>> (SERVER_METHOD_NAME, null).ContinueWith (t => {
        if (t.IsFaulted || t.IsCanceled) {
          System.inst.broadcast(Event.errorLogin);
        } else {
          var result = t.Result;

          if( string.Compare(result["ret"].ToString(), "ok") == 0 ){
            // A later step reads user.player, so the user is fetched after the server accepts the
            // login to get the server's current copy of the user.
            user.FetchAsync().ContinueWith((t2)=>{
              if(t2.IsFaulted || t2.IsCanceled){
                System.inst.broadcast(Event.errorLogin);
                return;
              }
              // With no linked player, login completes right after the user fetch. Otherwise the
              // player is fetched first so its fields are loaded before onLoginComplete.
              if( user.player != null ){
                user.player.FetchAsync().ContinueWith((t3)=>{
                  if(t3.IsFaulted || t3.IsCanceled){
                    System.inst.broadcast(Event.errorLogin);
                    return;
                  }
                  System.inst.broadcast(Event.onLoginComplete);
                });
              }else{
                System.inst.broadcast(Event.onLoginComplete);
              }
            });
          }else{
            System.inst.broadcast(Event.errorLogin);
          }
        }
      });
    }
    public static void getStageInfo(int stage)
    {
      Debug.logger.Log("ServerProcess => getStageInfo");
      User user = System.inst.currentUser;
      // Without a signed-in user, the method broadcasts an empty StageInfo at once and runs no
      // query.
      if(user == null)
      {
        System.inst.broadcast(Event.onStageInfo, new StageInfo());
        return;
      }
      // The user's own player and its friends' players.
      List<ParseObject> players = new List<ParseObject>();
      players.Add(user.player);
      players.AddRange(Singleton<ServerManager>.instance.GetDDDFriendsList().Select(friend => friend.friendee));
      Debug.logger.Log("ServerProcess => getStageInfo friend : " + players.Count);
      StageInfo res = new StageInfo();
      // On iPhone, one query runs for each player. A failed query broadcasts the shared empty res,
      // so several failures broadcast several times. A successful query broadcasts nothing here
      // and passes its first score, with the total player count, to SetScoreDataiOS.
      if(Application.platform == RuntimePlatform.IPhonePlayer){
        for(int i=0;i<players.Count;i++)
        {
          ParseObject player = players[i];
          ParseQuery<Score> query = new ParseQuery<Score>()
            .WhereEqualTo("stage", stage)
            .WhereEqualTo("player", player)
            .Include("scoreMax")
            .Include("player");
          query.FindAsync().ContinueWith( t => {
            if(t.IsFaulted || t.IsCanceled){
              Debug.logger.Log("!complete");
              System.inst.broadcast(Event.onStageInfo, res);
              return;
            }
            if(t != null){
              List<Score> array = new List<Score>(t.Result);
              if(array.Count > 0){
                Singleton<ServerManager>.instance.SetScoreDataiOS(array[0],players.Count);
              }
            }
          });
        }
      }else{
        // On other platforms, a single query covers all players and keeps the six highest scoreMax
        // rows. For example, if eight players have scores on this stage, only the top six reach
        // res.scores.
        ParseQuery<Score> query = new ParseQuery<Score>()
          .WhereContainedIn("player", players)
          .WhereEqualTo("stage", stage)
          .Include("player")
          .OrderByDescending("scoreMax")
          .Limit(6);
        query.FindAsync().ContinueWith( t => {
          // A failed or cancelled query answers with the empty StageInfo.
          if(t.IsFaulted || t.IsCanceled){
            Debug.logger.Log("!complete");
            System.inst.broadcast(Event.onStageInfo, res);
            return;
          }
          res.scores = new List<Score>(t.Result);
          System.inst.broadcast(Event.onStageInfo, res);
        });
      }
    }

    /// <summary>
    /// Compares the calendar day only. For example, 31 December and 1 January of the next year
    /// differ in Year, so the result is false.
    /// </summary>
    static bool isSameDate(DateTime lhs, DateTime rhs)
    {
      return (lhs.Year == rhs.Year && lhs.DayOfYear == rhs.DayOfYear) ? true : false;
    }
  }
}
