<?xml version="1.0" encoding="utf-8"?>
<Exercise>
  <Param key="SCENARIO" value="HIGHWAY" />
  <TrainingManagerExercise Product="BUS">
    <Goal Alias="goal_stop" Repetitions="3" />
    <Locution Alias="goal_stop" IsGoal="true">Stop at the bus stop</Locution>
  </TrainingManagerExercise>
</Exercise>
