<?xml version="1.0" encoding="utf-8"?>
<Exercise>
  <Param key="SCENARIO">
    <Value>CITY</Value>
    <Value>HIGHWAY</Value>
    <Value>LOGISTICS_YARD</Value>
  </Param>
  <TrainingManagerExercise Product="TRUCK">
    <Goal Alias="goal_park" />
    <Goal Alias="goal_reverse" />
    <Goal Alias="goal_overtake" />
  </TrainingManagerExercise>
</Exercise>
