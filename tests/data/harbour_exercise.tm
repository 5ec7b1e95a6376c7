<?xml version="1.0" encoding="utf-8"?>
<Exercise>
  <Param key="SCENARIO" value="HARBOUR" />
  <TrainingManagerExercise Product="TRUCK" />
</Exercise>
