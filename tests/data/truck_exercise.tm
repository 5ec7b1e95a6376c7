<?xml version="1.0" encoding="utf-8"?>
<Exercise>
  <Param key="SCENARIO" value="CITY" />
  <TrainingManagerExercise Product="truck">
    <Goal Alias="goal_park" Repetitions="2" />
    <Locution Alias="goal_park" IsGoal="true">Park in the bay</Locution>
  </TrainingManagerExercise>
</Exercise>
