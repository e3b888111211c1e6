public delegate void Task();
