channel = 1001
