/*
 * Plays sounds by enum id, lazily giving each id its own AudioSource on a child GameObject of the
 * manager. Play fetches or creates the source through GetSource and, for non-looping sources,
 * records the clip length in m_Remaining. Update counts that time down each frame and stops the
 * source at zero. Stop, IsPlaying and MuteAll only touch sources already created, and the stored
 * mute flag is copied onto each new source so that sounds created later match the current setting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenneVan
{
    public enum AudioBankID
    {
        NONE = 0,
        Gameplay_Bank,
        UI_SoundBank
    }

    /// <summary>
    /// Member names are used as text: Play(string) parses them and GetSource loops any name
    /// starting with "mu", so mu_menu, mus_game and mus_game_result all loop; renaming a member
    /// changes both.
    /// </summary>
    public enum AudioID_Global
    {
        NONE = 0,
        game_badge_obtained,
        game_boulder_explosion,
        game_boulder_rebound,
        game_boulder_rolls,
        game_challenge_completed,
        game_chimp_appears,
        game_chimp_collected,
        game_chimp_hit,
        game_chimp_jump,
        game_chimp_land,
        game_chimp_landflip,
        game_chimp_run,
        game_chimp_sprint,
        game_coin_pickup,
        game_countdown,
        game_countdown_end,
        game_dangermode_triggered,
        game_flip_fx_1,
        game_flip_fx_2,
        game_flip_fx_3,
        game_flip_fx_4,
        game_flip_fx_5,
        game_goldfish_alert,
        game_gorilla_appears,
        game_gorilla_collected,
        game_gorilla_hit,
        game_gorilla_jump,
        game_gorilla_land,
        game_gorilla_landflip,
        game_gorilla_run,
        game_gorilla_sprint,
        game_highscore_reached,
        game_land_upsidedown,
        game_monkey_appears,
        game_monkey_collected,
        game_monkey_hit,
        game_monkey_jump,
        game_monkey_land,
        game_monkey_landflip,
        game_monkey_run,
        game_monkey_sprint,
        game_obstacle_bounce,
        game_obstacle_rock_break,
        game_obstacle_wood_break,
        game_parrot_appears,
        game_parrot_collected,
        game_parrot_fly,
        game_parrot_leaves,
        game_powerup_boost_activated,
        game_powerup_boost_deactivated,
        game_powerup_boost_ongoing,
        game_powerup_doublecoins_ongoing,
        game_powerup_magnet_activated,
        game_powerup_magnet_deactivated,
        game_powerup_magnet_ongoing,
        game_powerup_over,
        game_powerup_pickup,
        game_powerup_shield_activated,
        game_powerup_shield_deactivated,
        game_powerup_shield_ongoing,
        game_recover_success,
        game_recover_try,
        game_recover_try_1,
        game_recover_try_2,
        game_recover_try_3,
        game_recover_try_4,
        game_recover_try_5,
        game_trick_scorepoints,
        game_vehicle_jump,
        game_vehicle_land,
        game_vehicle1_idle,
        game_vehicle1_idle_sprint,
        game_vehicle2_idle,
        game_vehicle2_idle_sprint,
        game_vehicle3_idle,
        game_vehicle3_idle_sprint,
        game_vehicle4_idle,
        game_vehicle4_idle_sprint,
        mu_menu,
        mus_game,
        mus_game_intro,
        mus_game_layer1,
        mus_game_layer2,
        mus_game_layer3,
        mus_game_result,
        result_challenge_completed,
        result_challenge_new,
        result_coins_bonus,
        result_coins_bonus_to_chest,
        result_highscore_reached,
        result_score_bonus,
        SomeEvent,
        SomeOtherEvent,
        toybox_item_buy,
        toybox_item_wear,
        ui_btn_click,
        ui_popup_in,
        ui_popup_out,
    }

    /// <summary>
    /// Plays the game's sounds, one AudioSource per sound id. Music (ids starting with "mu") loops; other
    /// sounds stop after their clip's length. MuteAll mutes every source, present and future.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// One source per id, created on first Play and never removed; IsPlaying and Stop do
        /// nothing for ids not yet in it.
        /// </summary>
        private readonly Dictionary<AudioID_Global, AudioSource> m_Sources = new Dictionary<AudioID_Global, AudioSource>();
        /// <summary>
        /// Seconds left for each non-looping source; an entry is removed when it reaches zero or on
        /// Stop.
        /// </summary>
        private readonly Dictionary<AudioSource, float> m_Remaining = new Dictionary<AudioSource, float>();
        private bool m_Muted = false;

        public void Play(AudioID_Global i_ID, Transform i_Parent = null)
        {
            // NONE is ignored, so no source is ever created for it.
            if (i_ID == AudioID_Global.NONE)
            {
                return;
            }
            AudioSource source = GetSource(i_ID);
            source.Play();
            if (!source.loop)
            {
                // Replaying resets the countdown to the full length, e.g. a 1.5 s clip played
                // again with 1.0 s left gets 1.5 s once more.
                m_Remaining[source] = source.clip.length;
            }
        }

        public void Play(string i_ID)
        {
            AudioID_Global id;
            // Unknown names are silently ignored; the match is case-sensitive, and a numeric
            // string such as "1" also parses to the member with that value.
            if (System.Enum.TryParse(i_ID, out id))
            {
                Play(id);
            }
        }

        public void Stop(AudioID_Global i_ID)
        {
            AudioSource source;
            if (m_Sources.TryGetValue(i_ID, out source))
            {
                source.Stop();
                // Dropping the countdown stops Update from ticking a source that is already
                // stopped.
                m_Remaining.Remove(source);
            }
        }

        public bool IsPlaying(AudioID_Global i_ID)
        {
            AudioSource source;
            return m_Sources.TryGetValue(i_ID, out source) && source.isPlaying;
        }

        public bool IsMuted
        {
            get { return m_Muted; }
        }

        public void MuteAll(bool i_Mute)
        {
            m_Muted = i_Mute;
            foreach (AudioSource source in m_Sources.Values)
            {
                source.mute = i_Mute;
            }
        }

        private AudioSource GetSource(AudioID_Global i_ID)
        {
            AudioSource source;
            if (!m_Sources.TryGetValue(i_ID, out source))
            {
                GameObject go = new GameObject(i_ID.ToString());
                go.transform.SetParent(transform, false);
                source = go.AddComponent<AudioSource>();
                source.clip = new AudioClip();
                source.clip.name = i_ID.ToString();
                source.loop = i_ID.ToString().StartsWith("mu");
                // New sources take the stored flag, so an earlier MuteAll(true) also covers them.
                source.mute = m_Muted;
                m_Sources[i_ID] = source;
            }
            return source;
        }

        private void Update()
        {
            // Keys are copied to a list because entries are removed inside the loop, which would
            // break enumeration of the dictionary itself.
            foreach (AudioSource source in new List<AudioSource>(m_Remaining.Keys))
            {
                // At 60 frames per second each tick takes about 0.0167 s off, so a 1.5 s clip is
                // stopped after about 90 frames.
                m_Remaining[source] -= Time.deltaTime;
                if (m_Remaining[source] <= 0f)
                {
                    source.Stop();
                    m_Remaining.Remove(source);
                }
            }
        }
    }
}
