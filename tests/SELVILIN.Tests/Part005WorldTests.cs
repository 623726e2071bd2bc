/*
 * Tests the game clock together with the Gaia world, the sky, the weather and the sun, all built
 * as one scene by Build. Each test builds the scene, then runs frames or jumps the clock. It
 * checks the resulting date, the calendar events that were raised, and the state of the sky, the
 * weather and the lights. Build subscribes to every calendar event of the clock and records it in
 * _events as text, so a test can compare the exact order of events one time jump produced.
 */
using System;
using System.Collections.Generic;
using Gaia;
using SELVILIN.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part005WorldTests : EngineTest
	{
		private TimeManager _time;
		private WorldManager _world;
		private PWSkyStandalone _sky;
		private ProceduralWorldsGlobalWeather _weather;
		private SunMove _sun;
		private Light _sunLight, _moonLight;
		/// <summary>
		/// Holds each calendar event as "kind value" text (for example "hour 8"), in the order it
		/// was raised; a test clears it when it starts a new phase.
		/// </summary>
		private readonly List<string> _events = new List<string>();

		/// <summary>The clock, the Gaia world and the sun of a scene, as the scene file joins them.</summary>
		private void Build(DateTime pStart = default, int pMultiplicator = 1)
		{
			// All components are added and their private fields set inside one Engine.Loading
			// scope, so the scene arrives already linked, the way a scene file joins them.
			using (Engine.Loading())
			{
				_sky = Scene.Add<PWSkyStandalone>();
				_weather = Scene.Add<ProceduralWorldsGlobalWeather>();
				_weather.WindSpeed = 4f;
				_sunLight = Scene.Add<Light>();
				_sunLight.intensity = 2f;
				_moonLight = Scene.Add<Light>();
				// The sun gets a lerp time of 0.5, a normal solar model at latitude 45, and light
				// controllers around the sun and moon lights whose intensities the dusk test
				// reads.
				_sun = Scene.Add<SunMove>().Set("_lerpTime", 0.5f)
					.Set("_model", new SolarModel().Set("_model", SolarModel.ModelType.Normal).Set("_latitude", 45f))
					.Set("_sunLight", new LightIntensityController().Set("_light", _sunLight))
					.Set("_moonLight", new LightIntensityController().Set("_light", _moonLight));
				_world = Scene.Add<WorldManager>().Set("_sky", _sky).Set("_pWWeather", _weather).Set("_sun", _sun);
				// With pStart left at its default, the tests below find the clock at 2023-06-14
				// 12:00:00 after this build.
				_time = Scene.Add<TimeManager>().Set("TimeMultiplicator", pMultiplicator).Set("_worldManager", _world).Set("GameTime", (SerializableDate)pStart);
			}
			// Listeners are attached only after loading, so only events from the frame step below
			// and later are recorded.
			_time.EndOfSecondEvent.AddListener(s => _events.Add("second " + s));
			_time.EndOfHourEvent.AddListener(h => _events.Add("hour " + h));
			_time.EndOfDayEvent.AddListener(d => _events.Add("day " + d));
			_time.EndOfMonthEvent.AddListener(m => _events.Add("month " + m));
			_time.EndOfSeasonEvent.AddListener(() => _events.Add("season"));
			Engine.Step();
		}

		private DateTime Now => _time.Time;

		[Fact]
		public void ClockTicksEverySecondUntilStopped()
		{
			Build();
			_time.ResumeTime();
			// A hundred frames move the clock three game seconds, and each tick raises
			// EndOfSecondEvent with 1.
			Engine.Step(100);
			Assert.Equal(new DateTime(2023, 6, 14, 12, 0, 3), Now);
			Assert.Equal(new[] { "second 1", "second 1", "second 1" }, _events);

			_time.StopTime();
			// After StopTime the same hundred frames leave the clock unchanged.
			Engine.Step(100);
			Assert.Equal(new DateTime(2023, 6, 14, 12, 0, 3), Now);
		}

		[Fact]
		public void ResumingTwiceOrRightAfterAStopKeepsOneTickLoop()
		{
			Build();
			_time.ResumeTime();
			// A second ResumeTime must not start a second loop; together with the stop and resume
			// below, 100 frames still give 3 seconds, the same as one loop.
			_time.ResumeTime();
			Engine.Step(10);
			_time.StopTime();
			_time.ResumeTime();
			Engine.Step(90);

			Assert.Equal(new DateTime(2023, 6, 14, 12, 0, 3), Now);
		}

		[Fact]
		public void TimeJumpsRaiseTheDayMonthAndSeasonEventsTheyCross()
		{
			Build(new DateTime(2023, 6, 20, 22, 30, 0));
			// From 20 June 22:30, 06:00 lies on the next day: 7.5 h is 27000 s, crossing 8 hour
			// marks (23 to 06). The 20th ends, and 21 June is the first day of summer.
			_time.SetTime(6, 0);
			Assert.Equal((new DateTime(2023, 6, 21, 6, 0, 0), TimeManager.Seasons.Summer, 6), (Now, _time.Season, _sky.m_gaiaTimeOfDay.m_todHour));
			Assert.Equal(new[] { "second 27000", "hour 8", "day 20", "season" }, _events);

			_events.Clear();
			// Ten days from 21 June 06:00 reach 1 July: 864000 s and 240 hours, the 21st ends and
			// June (month 6) ends.
			_time.AddTime(TimeSpan.FromDays(10));
			Assert.Equal(new[] { "second 864000", "hour 240", "day 21", "month 6" }, _events);
			// The int overload moves the date by one year, from 2023-07-01 to 2024-07-01, as the
			// next assert shows.
			_time.AddTime(1);
			Assert.Equal(new DateTime(2024, 7, 1, 6, 0, 0), Now);
			// Ninety days from 2024-07-01 reach 29 September, which is in autumn, so the last
			// recorded event is the season change.
			_time.AddTime(TimeSpan.FromDays(90));
			Assert.Equal((TimeManager.Seasons.Autumn, "season"), (_time.Season, _events[^1]));
		}

		[Fact]
		public void SetTimeToAnEarlierMinuteOfTheSameHourGoesToTomorrow()
		{
			Build(new DateTime(2023, 6, 14, 14, 50, 0));
			// 14:10 is earlier than 14:50 on the same day, so the clock goes forward to 14:10 on
			// the next day.
			_time.SetTime(14, 10);
			Assert.Equal(new DateTime(2023, 6, 15, 14, 10, 0), Now);
		}

		[Fact]
		public void ScheduledEventsFireOnceWhenTheirDateIsReached()
		{
			Build();
			var fired = new List<string>();
			UnityEvent atDate = new UnityEvent(), later = new UnityEvent(), removed = new UnityEvent(), past = new UnityEvent();
			atDate.AddListener(() => fired.Add("date"));
			later.AddListener(() => fired.Add("duration"));
			removed.AddListener(() => fired.Add("removed"));
			past.AddListener(() => fired.Add("past"));

			// atDate is due two hours ahead. later is rescheduled to one hour. removed is dropped
			// before it is due, and past is dated an hour back.
			_time.AddEventAtDate(atDate, Now.AddHours(2));
			_time.AddEventAtDuration(later, TimeSpan.FromMinutes(30));
			_time.ChangeEventDuration(later, TimeSpan.FromHours(1));
			_time.AddEventAtDuration(removed, TimeSpan.FromMinutes(1));
			_time.RemoveEvent(removed);
			_time.AddEventAtDate(past, Now.AddHours(-1));

			_time.AddTime(TimeSpan.FromHours(1));
			// After one hour nothing has fired yet.
			Assert.Empty(fired);
			_time.AddTime(TimeSpan.FromHours(1));
			_time.AddTime(TimeSpan.FromHours(1));
			// By three hours only atDate and later have fired, in this order; removed and the
			// past-dated entry never fire.
			Assert.Equal(new[] { "date", "duration" }, fired);

			// A listener may schedule another entry, or move its own to a later date.
			fired.Clear();
			UnityEvent chain = new UnityEvent(), chained = new UnityEvent(), repeat = new UnityEvent();
			// Each firing of chain schedules chained an hour later, and each firing of repeat
			// moves repeat itself another hour on.
			chain.AddListener(() => _time.AddEventAtDuration(chained, TimeSpan.FromHours(1)));
			chained.AddListener(() => fired.Add("chained"));
			repeat.AddListener(() => { fired.Add("repeat"); _time.ChangeEventDuration(repeat, TimeSpan.FromHours(1)); });
			_time.AddEventAtDuration(chain, TimeSpan.FromHours(1));
			_time.AddEventAtDuration(repeat, TimeSpan.FromHours(1));
			_time.AddTime(TimeSpan.FromHours(1));
			_time.AddTime(TimeSpan.FromHours(1));
			// Sorted because the order of entries due in the same jump is not part of the check;
			// two hours give chained once and repeat twice.
			fired.Sort();
			Assert.Equal(new[] { "chained", "repeat", "repeat" }, fired);
		}

		[Fact]
		public void CalendarGivesSeasonHourAndClockText()
		{
			// A multiplicator of 60 makes a day last 86400 / 60 = 1440 s. At 12:30:45 the asserted
			// decimal hour is 12.5, and 14 June is still spring, because summer starts on 21 June.
			Build(new DateTime(2023, 6, 14, 12, 30, 45), 60);

			Assert.Equal((TimeManager.Seasons.Spring, 12.5f, "2023-06-14 12:30:45", 1440f), (_time.Season, _time.DecimalHour, _time.Clock, _time.DayDuration));
			Assert.Equal(new DateTime(2023, 6, 21).DayOfYear, TimeManager.FirstDayOfSeason(TimeManager.Seasons.Summer, 2023));
			Assert.True(TimeManager.IsFirstDayOfSeason(new DateTime(2023, 12, 21)));
		}

		[Fact]
		public void WinterShareGrowsSteadilyToTheEndOfTheSeason()
		{
			// 31 December 2022 lies in the winter that began in 2022, so the shares cross the
			// change of year.
			Build(new DateTime(2022, 12, 31));
			var shares = new List<float> { _time.PercentageSeason };
			foreach (int days in new[] { 1, 31, 46 })
			{
				_time.AddTime(TimeSpan.FromDays(days));
				shares.Add(_time.PercentageSeason);
			}
			// 31 Dec, 1 Jan, 1 Feb and 19 Mar: days 11, 12, 43 and 89 of 89.
			Assert.Equal(new[] { 11 / 89f, 12 / 89f, 43 / 89f, 1f }, shares);
		}

		[Fact]
		public void ClockShowsTheGameTimeEveryFrame()
		{
			Build();
			var text = Scene.Add<TextMeshProUGUI>();
			// The Clock component sits on the text object and writes the game time into it.
			text.gameObject.AddComponent<Clock>();
			Engine.Step(2);
			Assert.Equal("2023-06-14 12:00:00", text.text);
			_time.AddTime(TimeSpan.FromMinutes(5));
			Engine.Step();
			// Five added minutes show after one more frame.
			Assert.Equal("2023-06-14 12:05:00", text.text);
		}

		[Fact]
		public void WeatherUndoesTheOldOneAndStartsTheNew()
		{
			Build();
			// Hurricane turns thunder on and raises the wind from the built 4 to 12.
			_world.Weather = BaseWorldManager.WeatherType.Hurricane;
			Assert.Equal((true, 12f), (_weather.m_enableThunder, _weather.WindSpeed));
			// Foggy first undoes the hurricane (no thunder, wind back to 4), then turns on fog.
			// Each later weather likewise clears the previous one.
			_world.Weather = BaseWorldManager.WeatherType.Foggy;
			Assert.Equal((false, 4f, true), (_weather.m_enableThunder, _weather.WindSpeed, RenderSettings.fog));
			_world.Weather = BaseWorldManager.WeatherType.Snowy;
			Assert.Equal((false, true), (RenderSettings.fog, _weather.IsSnowing));
			_world.Weather = BaseWorldManager.WeatherType.Rainy;
			Assert.Equal((false, true), (_weather.IsSnowing, _weather.IsRaining));

			// 13.75 hours becomes 13 h 45 min in the sky's time of day.
			_world.SetTime(13.75f);
			Assert.Equal((13, 45f), (_sky.m_gaiaTimeOfDay.m_todHour, _sky.m_gaiaTimeOfDay.m_todMinutes));
		}

		[Fact]
		public void SunFollowsTheHourAndDimsItsLightAtDusk()
		{
			Build();
			// At noon the sun has no z rotation.
			Assert.Equal(0f, _sun.transform.localRotation.eulerAngles.z, 2);

			_time.SetTime(19, 0);
			// Enough frames for the lerped rotation to settle on its target, as the exact 105
			// shows.
			Engine.Step(26);

			// 19:00 is 105° past noon, halfway through the 90-120° dusk band.
			Assert.Equal(105f, _sun.transform.localRotation.eulerAngles.z, 2);
			// In the middle of the dusk band the sun light drops from 2 to 1, while the moon
			// light, ambient and reflection stand at 0.5.
			Assert.Equal((1f, 0.5f, 0.5f, 0.5f), (_sunLight.intensity, _moonLight.intensity, RenderSettings.ambientIntensity, RenderSettings.reflectionIntensity));

			// A start at midnight, outside both bands, has the night light at once.
			Engine.Reset();
			// A fresh build starting at midnight.
			Build(new DateTime(2023, 6, 14, 0, 0, 0));
			Engine.Step(26);
			// With no frames spent in a band, the lights are set to full night right away: sun 0,
			// moon 1, ambient 0.
			Assert.Equal((0f, 1f, 0f), (_sunLight.intensity, _moonLight.intensity, RenderSettings.ambientIntensity));
		}
	}
}
