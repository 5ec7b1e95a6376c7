<?xml version="1.0" encoding="utf-8"?>
<Exercise>
  <Param key="SCENARIO">
    <Value>CITY</Value>
    <Value>HIGHWAY</Value>
  </Param>
  <TrainingManagerExercise Product="BUS">
    <Goal Alias="goal_stop" />
    <Goal Alias="goal_park" />
  </TrainingManagerExercise>
</Exercise>
